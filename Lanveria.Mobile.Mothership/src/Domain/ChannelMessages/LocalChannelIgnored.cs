/*
 * A transient event whose only data is the id of the channel being ignored locally.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class LocalChannelIgnored : TransientEvent
    {
        public LocalChannelIgnored(string channelId)
        {
            this.ChannelId = channelId;
        }

        public string ChannelId { get; set; }
    }
}

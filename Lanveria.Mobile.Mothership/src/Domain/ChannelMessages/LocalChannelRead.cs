/*
 * A transient event whose only data is the id of the channel marked read locally.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class LocalChannelRead : TransientEvent
    {
        public LocalChannelRead(string channelId)
        {
            this.ChannelId = channelId;
        }

        public string ChannelId { get; set; }
    }
}

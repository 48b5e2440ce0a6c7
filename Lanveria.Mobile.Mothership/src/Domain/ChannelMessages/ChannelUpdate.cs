/*
 * Holds a network id and a channel id, both set by the constructor and still writable afterwards.
 */
namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelUpdate
    {
        public ChannelUpdate(string networkId, string channelId)
        {
            this.NetworkId = networkId;
            this.ChannelId = channelId;
        }

        public string ChannelId { get; set; }
        public string NetworkId { get; set; }
    }
}

/*
 * Names a hidden private message channel by network and channel id. Both values are set only in
 * the constructor.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelHidden
    {
        public PrivateMessageChannelHidden(string networkId, string channelId)
        {
            NetworkId = networkId;
            ChannelId = channelId;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }
    }
}

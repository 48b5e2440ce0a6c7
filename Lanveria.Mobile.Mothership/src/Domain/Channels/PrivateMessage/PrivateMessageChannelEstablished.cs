/*
 * Carries the ids of a private message channel once it also has a server channel id, which sits
 * beside the local channel id, the network and the other user. All four values are set once, in
 * the constructor.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelEstablished
    {
        public PrivateMessageChannelEstablished(string networkId, string channelId, string serverChannelId,
            string counterPartyUserId)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            CounterPartyUserId = counterPartyUserId;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string CounterPartyUserId { get; private set; }
    }
}

/*
 * Carries the ids of a private message channel created on this device, the other user and a
 * SendBot flag. Every setter is private, so the constructor fixes all four values.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelCreatedLocally
    {
        public PrivateMessageChannelCreatedLocally(string networkId, string channelId, string counterPartyUserId,
            bool sendBot)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            CounterPartyUserId = counterPartyUserId;
            SendBot = sendBot;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }

        public string CounterPartyUserId { get; private set; }

        public bool SendBot { get; private set; }
    }
}

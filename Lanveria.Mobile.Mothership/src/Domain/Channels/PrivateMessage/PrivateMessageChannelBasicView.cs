/*
 * Holds a mutable summary of a private message channel: its network and channel ids, the other
 * user, whether it has unread messages and whether it is visible. Every setter is public, so
 * holders can change any value after construction.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelBasicView
    {
        public PrivateMessageChannelBasicView(string networkId, string channelId, string counterPartyUserId,
            bool hasUnreadMessages, bool visible)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            CounterPartyUserId = counterPartyUserId;
            HasUnreadMessages = hasUnreadMessages;
            Visible = visible;
        }

        public string NetworkId { get; set; }

        public string ChannelId { get; set; }

        public string CounterPartyUserId { get; set; }

        public bool HasUnreadMessages { get; set; }

        public bool Visible { get; set; }
    }
}

/*
 * Read-only summary of a channel: network, channel id, group name and unread flag, set through its
 * constructor.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannelBasicView
    {
        public PrivateGroupChannelBasicView(string networkId, string channelId, string groupName,
            bool hasUnreadMessages)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            GroupName = groupName;
            HasUnreadMessages = hasUnreadMessages;
        }

        public string NetworkId { get; set; }

        public string ChannelId { get; set; }

        public string GroupName { get; set; }

        public bool HasUnreadMessages { get; set; }
    }
}

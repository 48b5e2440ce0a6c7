/*
 * Immutable notice of a group made on this device, holding its network, local channel id and name.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannelCreatedLocally
    {
        public PrivateGroupChannelCreatedLocally(string networkId, string channelId, string groupName)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            GroupName = groupName;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }

        public string GroupName { get; private set; }
    }
}

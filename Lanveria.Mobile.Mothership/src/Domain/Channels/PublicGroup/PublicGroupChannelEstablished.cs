/*
 * Carries the ids of a public group channel once it also has a server channel id, together with
 * the local channel id, the network and the group name. Every value is set only in the
 * constructor.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class PublicGroupChannelEstablished
    {
        public PublicGroupChannelEstablished(string networkId, string channelId, string serverChannelId,
            string groupName)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            GroupName = groupName;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string GroupName { get; private set; }
    }
}

/*
 * Domain event for a member leaving a private group. It copies the channel, network and user ids
 * from a decoded leave reply's payload, and a reply with no payload throws when converted.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupMemberLeft
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }

        public static PrivateGroupMemberLeft FromResponse(PrivateGroupLeaveResponseMessage decodedMessage)
        {
            return new PrivateGroupMemberLeft
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.Content.NetworkId,
                UserId = decodedMessage.Content.UserId
            };
        }
    }    
}

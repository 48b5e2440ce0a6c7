/*
 * Domain event for a member joining a private group, filled from a decoded join reply.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupMemberJoined
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Takes the network id through the reply's NetworkId property, which itself reads the
        /// payload, so every value still comes from Content.
        /// </summary>
        public static PrivateGroupMemberJoined FromResponse(PrivateGroupJoinResponseMessage decodedMessage)
        {
            return new PrivateGroupMemberJoined
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                IsAdmin = decodedMessage.Content.IsAdmin,
                UserId = decodedMessage.Content.UserId
            };
        }
    }    
}

/*
 * Flattens a join response into the joined user, the server channel, the network and the
 * permissions bitmap.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class PublicGroupMemberJoined
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public int? PermissionsMap { get; set; }
        /// <summary>
        /// NetworkId comes through the message's own NetworkId property, which reads
        /// Content.NetworkId. PermissionsMap stays null when the server sent no permissions.
        /// </summary>
        public static PublicGroupMemberJoined FromResponse(PublicGroupJoinResponseMessage decodedMessage)
        {
            return new PublicGroupMemberJoined
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId,
                PermissionsMap = decodedMessage.Content.Permissions
            };
        }
    }
}

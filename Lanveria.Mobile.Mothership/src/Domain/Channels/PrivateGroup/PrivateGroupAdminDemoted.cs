/*
 * A private group admin demotion as a plain object built from its decoded server message.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupAdminDemoted
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Takes the channel and user ids from the payload, and the network id through the
        /// message's NetworkId, which itself reads the payload; a missing payload throws
        /// NullReferenceException.
        /// </summary>
        public static PrivateGroupAdminDemoted FromResponse(PrivateGroupAdminDemotedResponseMessage decodedMessage)
        {
            return new PrivateGroupAdminDemoted()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId
            };
        }
    }
}

/*
 * A private group admin promotion as a plain object built from its decoded server message, with
 * the same fields as the demotion.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupAdminPromoted
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }

        /// <summary>
        /// Copies the channel and user ids from the payload and the network id through the
        /// message's NetworkId; a null Content throws NullReferenceException on the first field
        /// read.
        /// </summary>
        public static PrivateGroupAdminPromoted FromResponse(PrivateGroupAdminPromotedResponseMessage decodedMessage)
        {
            return new PrivateGroupAdminPromoted()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId
            };
        }
    }
}

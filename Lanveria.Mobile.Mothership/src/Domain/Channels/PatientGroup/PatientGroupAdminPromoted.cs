/*
 * Turns a decoded admin-promoted response into a plain domain record of channel, network and user
 * ids, field for field like the demoted record.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupAdminPromoted
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// FromResponse never sets this, so it stays false there.
        /// </summary>
        public bool IsAdmin { get; set; }

        public static PatientGroupAdminPromoted FromResponse(PatientGroupAdminPromotedResponseMessage decodedMessage)
        { 
            return new PatientGroupAdminPromoted()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId
            }; 
        }
    }
}

/*
 * Turns a decoded admin-demoted response into a plain domain record holding the channel, network
 * and user ids.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupAdminDemoted
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// FromResponse never sets this, so records built there keep the default false.
        /// </summary>
        public bool IsAdmin { get; set; }

        public static PatientGroupAdminDemoted FromResponse(PatientGroupAdminDemotedResponseMessage decodedMessage)
        {
            return new PatientGroupAdminDemoted()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                UserId = decodedMessage.Content.UserId
            };
        }
    }
}

/*
 * A domain value for the current user leaving a patient group. Only the channel and network id are
 * copied from the decoded response; its user id is dropped.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupMemberYouLeft
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }

        public static PatientGroupMemberYouLeft FromResponse(PatientGroupYouLeftResponseMessage decodedMessage)
        {
            return new PatientGroupMemberYouLeft()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.Content.NetworkId
            };
        }
    }
}

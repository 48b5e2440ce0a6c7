/*
 * A domain value for a member leaving a patient group. It copies the channel, network and user id
 * from a decoded leave response, whose payload must be non-null.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupMemberLeft
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }

        public static PatientGroupMemberLeft FromResponse(PatientGroupLeaveResponseMessage decodedMessage)
        {
            return new PatientGroupMemberLeft()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.Content.NetworkId,
                UserId =  decodedMessage.Content.UserId
            };
        }
    }
}

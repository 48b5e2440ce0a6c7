/*
 * A domain value for a closed patient group. It copies the channel id, the network id and the
 * closing user from a decoded close response, whose Content must be non-null.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupClosed
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string EffectedByUserId { get; set; }


        public static PatientGroupClosed FromResponse(PatientGroupCloseResponseMessage decodedMessage)
        {
            return new PatientGroupClosed()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.Content.NetworkId,
                EffectedByUserId = decodedMessage.Content.ClosedBy
            };
        } 
    }
}

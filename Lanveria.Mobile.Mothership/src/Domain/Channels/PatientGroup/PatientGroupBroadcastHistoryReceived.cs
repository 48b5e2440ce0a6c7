/*
 * Turns a broadcast history response into a domain event holding a channel id and its messages as
 * untyped objects.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupBroadcastHistoryReceived
    {
        public string ServerChannelId { get; set; }
        public List<object> Messages { get; set; }

        public static PatientGroupBroadcastHistoryReceived FromResponse(PatientGroupBroadcastHistoryResponse decodedMessage)
        {
            return new PatientGroupBroadcastHistoryReceived()
            {
                Messages = decodedMessage.Messages,
                ServerChannelId = decodedMessage.ServerChannelId
            };
        }
    }
}

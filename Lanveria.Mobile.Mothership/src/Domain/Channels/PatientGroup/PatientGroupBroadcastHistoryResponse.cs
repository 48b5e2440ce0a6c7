/*
 * Holds a channel id and its broadcast history messages as untyped objects, set through the
 * constructor but still writable.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupBroadcastHistoryResponse
    {
        public PatientGroupBroadcastHistoryResponse(string serverChannelId, List<object> messages)
        {
            ServerChannelId = serverChannelId;
            // Keeps the caller's list itself rather than a copy.
            Messages = messages;
        }

        public string ServerChannelId { get; set; }
        public List<object> Messages { get; set; }
    }
}

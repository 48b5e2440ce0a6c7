/*
 * Carries a private group's broadcast history to the rest of the app: the server channel id plus
 * untyped message objects, copied from a PrivateGroupBroadcastHistoryResponse.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupBroadcastHistoryReceived
    {
        public string ServerChannelId { get; set; }

        public List<object> Messages { get; set; }

        /// <summary>
        /// Copies the list reference rather than cloning it, so both objects share one list.
        /// </summary>
        public static PrivateGroupBroadcastHistoryReceived FromResponse(
            PrivateGroupBroadcastHistoryResponse decodedMessage)
        {
            return new PrivateGroupBroadcastHistoryReceived()
            {
                Messages = decodedMessage.Messages,
                ServerChannelId = decodedMessage.ServerChannelId
            };
        }
    }
}

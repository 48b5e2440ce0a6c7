/*
 * Carries whether a send succeeded and the identifier of the sent message.
 */
using PubNubMessaging.Core;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class MessageSendResult
    {
        public bool Success { get; set; }

        public string MessageId { get; set; }
    }
}

/*
 * A persisted event recording that a message reached a user, built from a decoded acknowledgement.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessageDelivered: PersistedEvent
    {
        public string MessageId { get; set; }
        public string UserId { get; set; }
        public DateTime TimeDelivered { get; set; }


        /// <summary>
        /// TimeDelivered is the receipt time reported in the payload, not the time this event is
        /// created. Content must be non-null.
        /// </summary>
        public static ChannelMessageDelivered FromResponse(ChannelMessageAcknowledgementRequest decodedMessage)
        {
            return new ChannelMessageDelivered()
            {
                MessageId = decodedMessage.Content.MessageId,
                UserId = decodedMessage.Content.UserId,
                TimeDelivered = decodedMessage.Content.TimeReceived
            };

        }
    }
}

/*
 * Turns a decoded interactive message from the server into a persisted arrival event. FromResponse
 * sets SenderUserId to an empty string, because the response payload has no sender field. It
 * stamps TimeReceived with the local clock at the time of mapping.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    public class ChannelInteractiveMessageArrived : PersistedEvent, ChannelMessageArrivedEvent
    {
        public string MessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string Content { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }

        public static ChannelInteractiveMessageArrived FromResponse(ChannelInteractiveMessageResponseMessage decodedMessage)
        {
            // Content receives the JSON of the attachments list, or an empty string when there are
            // none. The response's Text field is not copied.
            return new ChannelInteractiveMessageArrived()
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                Content = decodedMessage.Content.Content,
                SenderUserId = string.Empty,
                TimeSent = decodedMessage.Content.TimeSent,
                TimeReceived = DateTime.Now
            };
        }
    }
}

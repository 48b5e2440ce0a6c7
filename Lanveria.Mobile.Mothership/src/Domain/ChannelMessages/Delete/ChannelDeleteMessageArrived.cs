/*
 * Event created when a delete request arrives. FromResponse copies the target message id, channel,
 * sender and send time from the decoded request, and stamps TimeReceived with the local clock at
 * conversion time.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete
{
    public class ChannelDeleteMessageArrived: PersistedEvent, ChannelMessageArrivedEvent
    {
        public string MessageId { get; set; }
        public string OriginalMessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }

		public static ChannelDeleteMessageArrived FromResponse(ChannelDeleteMessageRequest decodedMessage)
		{
			// MessageId is left empty rather than copied, because the delete payload has no id of
			// its own; the message being removed is named by OriginalMessageId.
			return new ChannelDeleteMessageArrived { MessageId = "", OriginalMessageId = decodedMessage.Content.OriginalMessageId, ServerChannelId = decodedMessage.Content.ChannelId, SenderUserId = decodedMessage.Content.SenderUserId, TimeSent = decodedMessage.Content.TimeSent, TimeReceived = DateTime.Now };
		}

	}
}

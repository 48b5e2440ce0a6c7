/*
 * Event created when a contact-sharing message arrives. FromResponse copies the message id,
 * channel, contact card, sender and send time from the decoded request's payload. It stamps
 * TimeReceived with the local clock at conversion time, not the arrival time carried by the
 * network.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
	public class ChannelContactSharingMessageArrived : PersistedEvent, ChannelMessageArrivedEvent
	{
		public string MessageId { get; set; }
		public string ServerChannelId { get; set; }
		public ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent Content { get; set; }
		public string SenderUserId { get; set; }
		public DateTime TimeSent { get; set; }
		public DateTime TimeReceived { get; set; }

		public static ChannelContactSharingMessageArrived FromResponse(ChannelContactSharingMessageRequest decodedMessage)
		{
			// Content is the same contact object as in the decoded request, not a copy made here.
			return new ChannelContactSharingMessageArrived { MessageId = decodedMessage.Content.MessageId, ServerChannelId = decodedMessage.Content.ChannelId, Content = decodedMessage.Content.Content, SenderUserId = decodedMessage.Content.SenderUserId, TimeSent = decodedMessage.Content.TimeSent, TimeReceived = DateTime.Now };
		}
	}
}

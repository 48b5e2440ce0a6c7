/*
 * Carries a received delete request: the id of the message to remove, the channel, the sender, and
 * the send and receive times, all set by the constructor and publicly settable.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete
{
	public class ChannelDeleteMessageReceived : ChannelMessageReceived
	{
		public ChannelDeleteMessageReceived(string originalMessageId, string serverChannelId, string senderUserId, DateTime timeSent, DateTime timeReceived)
		{
			OriginalMessageId = originalMessageId;
			ServerChannelId = serverChannelId;
			SenderUserId = senderUserId;
			TimeSent = timeSent;
			TimeReceived = timeReceived;
		}

		public string OriginalMessageId { get; set; }
		public string ServerChannelId { get; set; }
		public string SenderUserId { get; set; }
		public DateTime TimeSent { get; set; }
		public DateTime TimeReceived { get; set; }
	}
}

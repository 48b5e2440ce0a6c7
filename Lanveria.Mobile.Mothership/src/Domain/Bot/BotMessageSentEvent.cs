/*
 * Persisted event recording a message a bot sent: network, message id, local channel, content and
 * send time. The constructor sets all of them, and only NetworkId can be reassigned afterward.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using System;

namespace Lanveria.Mobile.Mothership.Domain.Bot
{
	public class BotMessageSentEvent : PersistedEvent
	{
		public BotMessageSentEvent(string networkId, string messageId, string localChannelId, string content, DateTime timeSent)
		{
			NetworkId = networkId;
			MessageId = messageId;
			LocalChannelId = localChannelId;
			Content = content;
			TimeSent = timeSent;
		}

		public string NetworkId { get; set; }
		public string MessageId { get; private set; }
		public string LocalChannelId { get; private set; }
		public string Content { get; private set; }
		public DateTime TimeSent { get; private set; }
	}
}

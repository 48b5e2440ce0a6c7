/*
 * Carries a received contact-sharing message with its network, channel, id, sender, contact card,
 * send time and state. ChannelId and SenderUserId can be set only through the constructor; the
 * other members stay publicly settable.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
	public class ChannelContactSharingMessageReceived : ChannelMessageReceived
	{
		public ChannelContactSharingMessageReceived(string networkId, string channelId, string id, string senderUserId, ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent content, DateTime timeSent, ChannelMessageState state)
		{
			NetworkId = networkId;
			ChannelId = channelId;
			Id = id;
			SenderUserId = senderUserId;
			Content = content;
			TimeSent = timeSent;
			State = state;
		}

		public string NetworkId { get; set; }
		public string ChannelId { get; }
		public string Id { get; set; }
		public string SenderUserId { get; }
		public ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent Content { get; set; }
		public DateTime TimeSent { get; set; }
		public ChannelMessageState State { get; set; }
	}
}

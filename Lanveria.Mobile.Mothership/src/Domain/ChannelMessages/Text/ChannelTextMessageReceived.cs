/*
 * Holds a received text message with its network and channel ids, as a ChannelMessageReceived that
 * can go into ChannelHistoryMessagesReceived. TimeSent and State are stored as passed, with no
 * local-time conversion or forward-only rule, unlike ChannelTextMessage.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelTextMessageReceived: ChannelMessageReceived
    {
        public string NetworkId { get; set; }
        public ChannelTextMessageReceived(string networkId,string channelId, string id, string senderUserId, string content,
            DateTime timeSent, ChannelMessageState state,string formattedContent, string replyToId, bool isMentioned)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            Id = id;
            SenderUserId = senderUserId;
            Content = content;
            TimeSent = timeSent;
            State = state;
            FormattedContent = formattedContent;
            ReplyToId = replyToId;
            IsMentioned = isMentioned;

        }
        /// <summary>
        /// ChannelId and SenderUserId are fixed at construction; every other field can be
        /// reassigned.
        /// </summary>
        public string ChannelId { get; }
        public string Id { get; set; }
        public string SenderUserId { get; }
        public string Content { get; set; }
        public DateTime TimeSent { get; set; }
        public ChannelMessageState State { get; set; }

        public string FormattedContent { get; set; }
        public string ReplyToId { get; set; }
        public bool IsMentioned { get; set; }
    }
}

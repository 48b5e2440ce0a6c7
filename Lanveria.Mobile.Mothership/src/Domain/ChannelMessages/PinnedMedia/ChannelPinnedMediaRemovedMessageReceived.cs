/*
 * Received unpin notice, handed on as a ChannelMessageReceived. Constructor arguments run
 * messageId, serverChannelId, senderUserId, timeSent, pinTitle, channelId,
 * originalPinnedMessageId. ChannelId is fixed at construction, while every other property has a
 * public setter and can be changed later.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaRemovedMessageReceived : ChannelMessageReceived
    {
        public ChannelPinnedMediaRemovedMessageReceived(string messageId, string serverChannelId, string senderUserId, DateTime timeSent, string pinTitle, string channelId, string originalPinnedMessageId)
        {
            MessageId = messageId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            PinTitle = pinTitle;
            ChannelId = channelId;
            OriginalPinnedMessageId = originalPinnedMessageId;
        }

        public string MessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public string PinTitle { get; set; }
        public string ChannelId { get; }
        public string OriginalPinnedMessageId { get; set; }
    }
}

/*
 * Decoded form of an incoming unpin notice, flattened from the request payload into settable
 * properties.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaRemovedMessageArrived
    {
        public string MessageId { get; set; }
        public string OriginalPinnedMessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public string PinTitle { get; set; }
        public DateTime TimeReceived { get; set; }

        /// <summary>
        /// Copies every payload field, including OriginalPinnedMessageId, and throws if Content is
        /// null. TimeReceived is the local clock at the moment of the call, not a value from the
        /// sender.
        /// </summary>
        public static ChannelPinnedMediaRemovedMessageArrived FromResponse(ChannelPinnedMediaRemovedMessageRequest decodedMessage)
        {
            return new ChannelPinnedMediaRemovedMessageArrived
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                SenderUserId = decodedMessage.Content.SenderUserId,
                TimeSent = decodedMessage.Content.TimeSent,
                PinTitle = decodedMessage.Content.PinTitle,
                OriginalPinnedMessageId = decodedMessage.Content.OriginalPinnedMessageId,
                TimeReceived = DateTime.Now
            };
        }
    }
}

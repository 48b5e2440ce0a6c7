/*
 * Holds the fields of an incoming pinned-media channel message after decoding. It flattens the
 * request's nested payload into settable properties and stamps the arrival time.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaMessageArrived
    {
        public string MessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string ContentUrl { get; set; }
        public string ThumbUrl { get; set; }
        public string MimeType { get; set; }
        public string SenderUserId { get; set; }
        public string ImageEncryptionKey { get; set; }
        public string ImageEncryptionKeyVersion { get; set; }
        public DateTime TimeSent { get; set; }
        public string PinTitle { get; set; }
        public DateTime TimeReceived { get; set; }

        /// <summary>
        /// Reads every field from decodedMessage.Content, so a message without a payload throws
        /// NullReferenceException. TimeReceived comes from the device's local clock at the moment
        /// of the call, not from the sender. ImageEncryptionKey is copied in whatever form the
        /// payload carried it.
        /// </summary>
        public static ChannelPinnedMediaMessageArrived FromResponse(ChannelPinnedMediaMessageRequest decodedMessage)
        {
            return new ChannelPinnedMediaMessageArrived
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                ContentUrl = decodedMessage.Content.ContentUrl,
                ThumbUrl = decodedMessage.Content.ThumbUrl,
                MimeType = decodedMessage.Content.MimeType,
                SenderUserId = decodedMessage.Content.SenderUserId,
                TimeSent = decodedMessage.Content.TimeSent,
                ImageEncryptionKey = decodedMessage.Content.ImageEncryptionKey,
                PinTitle = decodedMessage.Content.PinTitle,
                ImageEncryptionKeyVersion = decodedMessage.Content.ImageEncryptionKeyVersion,
                TimeReceived = DateTime.Now
            };
        }
    }
}

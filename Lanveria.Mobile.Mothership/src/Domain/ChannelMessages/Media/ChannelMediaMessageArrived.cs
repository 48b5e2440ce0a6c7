/*
 * Builds a persisted arrival event for a media message from either of two decoded request types,
 * so later handling sees a single shape. Both overloads copy ids, URLs, sender, send time and the
 * media key with its version. Both stamp TimeReceived with the local clock at the time of mapping.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public class ChannelMediaMessageArrived : PersistedEvent, ChannelMessageArrivedEvent
    {
        public string MessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string ContentUrl { get; set; }
        public string ThumbUrl { get; set; }
        public string MimeType { get; set; }
        public string Filename { get; set; }
        public string Caption { get; set; }
        public string SenderUserId { get; set; }
        public string MediaEncryptionKey { get; set; }
        public string MediaEncryptionKeyVersion { get; set; }

        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }

        /// <summary>
        /// Full media request: MIME type, file name and caption all come from the payload.
        /// </summary>
        public static ChannelMediaMessageArrived FromResponse(ChannelMediaMessageRequest decodedMessage)
        {
            return new ChannelMediaMessageArrived
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                ContentUrl = decodedMessage.Content.ContentUrl,
                ThumbUrl = decodedMessage.Content.ThumbUrl,
                MimeType = decodedMessage.Content.MimeType,
                Filename = decodedMessage.Content.Filename,
                Caption = decodedMessage.Content.Caption,
                SenderUserId = decodedMessage.Content.SenderUserId,
                TimeSent = decodedMessage.Content.TimeSent,
                MediaEncryptionKey = decodedMessage.Content.ImageEncryptionKey,
                MediaEncryptionKeyVersion = decodedMessage.Content.ImageEncryptionKeyVersion,
                TimeReceived = DateTime.Now
            };
        }

        /// <summary>
        /// Image-only request: ImageUrl fills ContentUrl, and MimeType is fixed to "image/png"
        /// whatever the image is. Filename and Caption are null because this payload has no such
        /// fields, so code reading the event must accept null for both.
        /// </summary>
        public static ChannelMediaMessageArrived FromResponse(ChannelImageMessageRequest decodedMessage)
        {
            return new ChannelMediaMessageArrived
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                ContentUrl = decodedMessage.Content.ImageUrl,
                ThumbUrl = decodedMessage.Content.ThumbUrl,
                MimeType = "image/png",
                Filename = null,
                Caption = null,
                SenderUserId = decodedMessage.Content.SenderUserId,
                TimeSent = decodedMessage.Content.TimeSent,
                MediaEncryptionKey = decodedMessage.Content.ImageEncryptionKey,
                MediaEncryptionKeyVersion = decodedMessage.Content.ImageEncryptionKeyVersion,
                TimeReceived = DateTime.Now,
            };
        }
    }
}

/*
 * Defines the JSON wire shape of a channel text message and a variant that adds push notification
 * blocks under the pn_apns and pn_gcm keys that PubNub reads for Apple and Google push. The
 * payload uses short key names and carries a signature over a digest of the message type and
 * message id. Computed helpers are kept out of the JSON with JsonIgnore.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelTextMessageRequest : UserResponseMessageBase
    {
        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }
        [JsonProperty("payload")]
        public ChannelTextMessageContent Content { get; set; }

        /// <summary>
        /// Without JsonIgnore these computed properties would be written next to payload, and they
        /// throw when Content is null.
        /// </summary>
        [JsonIgnore]
        public string SignatureReceived => Content.Signature;
        /// <summary>
        /// Digest is "&lt;type&gt;_&lt;message id&gt;", so the signature covers neither the text
        /// nor the send time.
        /// </summary>
        [JsonIgnore]
        public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelTextMessageRequest)]}_{Content.MessageId}";

        public void Sign(string privateKey)
        {
            // Must run after Content.MessageId is set; overwrites any earlier signature.
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }

      /// <summary>
      /// The user is the payload's sender id, not the envelope SenderId.
      /// </summary>
      [JsonIgnore]
        public string UserId => Content.SenderUserId;

        public class ChannelTextMessageContent
        {
            /// <summary>
            /// These short keys are the wire names; changing one changes the JSON every reader of
            /// the payload must parse.
            /// </summary>
            [JsonProperty("cid")]
            public string ChannelId { get; set; }
            [JsonProperty("mid")]
            public string MessageId { get; set; }
            [JsonProperty("m")]
            public string Content { get; set; }
            [JsonProperty("suid")]
            public string SenderUserId { get; set; }
            [JsonProperty("ts")]
            public DateTime TimeSent { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
            [JsonProperty("mf")]
            public string FormattedContent { get; set; }
            [JsonProperty("rtid")]
            public string ReplyToId { get; set; }
        }
    }

    public class ChannelTextMessageRequestWithPushNotification : ChannelTextMessageRequest
    {
        /// <summary>
        /// Copies MessageType, SenderId, IsEncrypted and PayloadEncryptionKey and shares the same
        /// Content object, so a signature already set on the source message comes along.
        /// </summary>
        public ChannelTextMessageRequestWithPushNotification(ChannelTextMessageRequest message, string serverChannelId, string userHandle, string channelName)
        {
            MessageType = message.MessageType;
            Content = message.Content;
            SenderId = message.SenderId;
            IsEncrypted = message.IsEncrypted;
            PayloadEncryptionKey = message.PayloadEncryptionKey;

            // Channel "General" and handle "u1" give the alert "General: Message from u1"; a null
            // channel name drops the prefix, while an empty one leaves ": " in front.
            this.AppleNotificationContent = new PubnubApplePushNotification()
            {
                Notification = new PubnubApplePushNotification.ApplePushNotification()
                {
                    AlertMessage = (channelName != null ? $"{channelName}: " : "") + $"Message from {userHandle}",
                    ChannelId = serverChannelId,
                    ContentAvailable = 1,
                    Badge = 1,
                    Sound = "default",
                }
            };

            // The Google block repeats the alert text as its body, so null and empty channel names
            // behave the same way, carries only the channel id as data, and asks for high priority
            // delivery.
            this.GoogleNotificationContent = new PubnubGooglePushNotification()
            {
                Data = new PubnubGooglePushNotification.GooglePushNotificationData()
                {
                    ChannelId = serverChannelId,
                },
                Notification = new PubnubGooglePushNotification.GooglePushNotification()
                {
                    Body = (channelName != null ? $"{channelName}: " : "") + $"Message from {userHandle}",
                    Title = "Lanveria message",
                    Icon = "ic_chat_white_24dp",
                    Sound = "default",
                    Tag = "lanveria",
                },
                Priority = "high",
            };

        }

        /// <summary>
        /// These two properties sit beside payload at the top level of the JSON, where the push
        /// service looks for them.
        /// </summary>
        [JsonProperty("pn_apns")]
        public PubnubApplePushNotification AppleNotificationContent { get; set; }
        [JsonProperty("pn_gcm")]
        public PubnubGooglePushNotification GoogleNotificationContent { get; set; }
        public class PubnubApplePushNotification
        {
            [JsonProperty("aps")]
            public ApplePushNotification Notification { get; set; }

            public class ApplePushNotification
            {
                [JsonProperty("alert")]
                public string AlertMessage { get; set; }
                [JsonProperty("cid")]
                public string ChannelId { get; set; }
                /// <summary>
                /// Set to 1 in the constructor, which asks iOS to wake the app for background
                /// processing.
                /// </summary>
                [JsonProperty("content-available")]
                public int ContentAvailable { get; set; }
                /// <summary>
                /// Always set to 1, not an unread count.
                /// </summary>
                [JsonProperty("badge")]
                public int Badge { get; set; }
                [JsonProperty("sound")]
                public string Sound { get; set; }
            }
        }

        public class PubnubGooglePushNotification
        {
            [JsonProperty("priority")]
            public string Priority { get; set; }
            [JsonProperty("notification")]
            public GooglePushNotification Notification { get; set; }
            [JsonProperty("data")]
            public GooglePushNotificationData Data { get; set; }

            public class GooglePushNotificationData
            {
                [JsonProperty("cid")]
                public string ChannelId { get; set; }
            }
            public class GooglePushNotification
            {
                [JsonProperty("body")]
                public string Body { get; set; }
                [JsonProperty("title")]
                public string Title { get; set; }
                [JsonProperty("icon")]
                public string Icon { get; set; }
                [JsonProperty("sound")]
                public string Sound { get; set; }
                [JsonProperty("tag")]
                public string Tag { get; set; }

            }
        }

    }
}

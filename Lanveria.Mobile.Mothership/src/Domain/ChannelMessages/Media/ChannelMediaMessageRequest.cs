/*
 * Wire format for a media message. payload_enc_key carries the encrypted per-message key. The
 * payload holds channel and message ids, content and thumbnail URLs, MIME type, file name,
 * caption, sender, send time, the media key with its version, and the signature.
 * ChannelMediaMessage.Send fills and signs it, and ChannelMediaMessageArrived reads it on arrival.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public class ChannelMediaMessageRequest : UserResponseMessageBase
    {
        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }
        [JsonProperty("payload")]
        public ChannelMediaMessageContent Content { get; set; }

        [JsonIgnore]
        public string SignatureReceived => Content.Signature;

        /// <summary>
        /// The message-type code and MessageId joined with an underscore; a code "T" and MessageId
        /// "m1" give "T_m1". SignatureReceived returns whatever Sign last stored.
        /// </summary>
        [JsonIgnore]
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(ChannelMediaMessageRequest)] + "_" + Content.MessageId;

        /// <summary>
        /// Content and its MessageId must be set first, because the digest reads them. A second
        /// call overwrites the earlier signature.
        /// </summary>
        public void Sign(string privateKey)
        {
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }

        /// <summary>
        /// Read from the payload's sender field, not from the envelope's SenderId.
        /// </summary>
        [JsonIgnore]
        public string UserId => Content.SenderUserId;

        public class ChannelMediaMessageContent
        {
            [JsonProperty("cid")]
            public string ChannelId { get; set; }
            [JsonProperty("mid")]
            public string MessageId { get; set; }
            [JsonProperty("url")]
            public string ContentUrl { get; set; }
            [JsonProperty("thb")]
            public string ThumbUrl { get; set; }
            [JsonProperty("mime")]
            public string MimeType { get; set; }
            [JsonProperty("filename")]
            public string Filename { get; set; }
            [JsonProperty("caption")]
            public string Caption { get; set; }
            [JsonProperty("suid")]
            public string SenderUserId { get; set; }
            [JsonProperty("ts")]
            public DateTime TimeSent { get; set; }
            [JsonProperty("enc_key")]
            public string ImageEncryptionKey { get; set; }
            [JsonProperty("enc_key_version")]
            public string ImageEncryptionKeyVersion { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }

    }
}

/*
 * Wire format of a pinned-media channel message: a header from UserResponseMessageBase, the
 * encrypted payload key, and a payload whose short JSON names are the protocol's field keys. The
 * payload also carries the sender's RSA signature, which Sign produces over a digest built from
 * the message type code and the message id.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaMessageRequest : UserResponseMessageBase
    {

        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }

        [JsonProperty("payload")]
        public ChannelPinnedMediaMessageContent Content { get; set; }

        public class ChannelPinnedMediaMessageContent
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

            [JsonProperty("title")]
            public string PinTitle { get; set; }

            [JsonProperty("suid")]
            public string SenderUserId { get; set; }

            [JsonProperty("ts")]
            public DateTime TimeSent { get; set; }

            [JsonProperty("enc_key")]
            public string ImageEncryptionKey { get; set; }

            [JsonProperty("image_enc_key_ver")]
            public string ImageEncryptionKeyVersion { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }

        /// <summary>
        /// This property and UserId both dereference Content, so they throw when the payload is
        /// missing.
        /// </summary>
        [JsonIgnore]
        public string SignatureReceived
        {
            get
            {
                return Content.Signature;
            }
        }

        [JsonIgnore]
        public string SignatureDigest
        {
            get
            {
                // Example: for type code T and message id m1 the digest is "T_m1". URLs, title and
                // keys do not enter it, so they can change without changing the digest.
                return $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelPinnedMediaMessageRequest)]}_{Content.MessageId}";
            }
        }


        /// <summary>
        /// Call only after Content and its MessageId are set; the new signature replaces any
        /// earlier one.
        /// </summary>
        public void Sign(string privateKey)
        {
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }

        [JsonIgnore]
        public string UserId { get { return Content.SenderUserId; } }
    }
}

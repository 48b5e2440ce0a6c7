/*
 * Wire format of the unpin notice. It is shaped like the pinned-media request, but omid names the
 * original pin in place of media URLs and keys. Sign stores an RSA signature over "<type
 * code>_<message id>" in the payload.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaRemovedMessageRequest : UserResponseMessageBase
    {

        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }

        [JsonProperty("payload")]
        public ChannelPinnedMediaRemovedMessageContent Content { get; set; }

        public class ChannelPinnedMediaRemovedMessageContent
        {
            [JsonProperty("cid")]
            public string ChannelId { get; set; }

            [JsonProperty("mid")]
            public string MessageId { get; set; }

            [JsonProperty("omid")]
            public string OriginalPinnedMessageId { get; set; }

            [JsonProperty("title")]
            public string PinTitle { get; set; }

            [JsonProperty("suid")]
            public string SenderUserId { get; set; }

            [JsonProperty("ts")]
            public DateTime TimeSent { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }

        /// <summary>
        /// Throws when Content is null, as does UserId.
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
                // Uses this class's own type code, so a pin and an unpin with the same message id
                // give different digests.
                return $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelPinnedMediaRemovedMessageRequest)]}_{Content.MessageId}";
            }
        }


        /// <summary>
        /// Must run after Content.MessageId is set, because the digest reads it.
        /// </summary>
        public void Sign(string privateKey)
        {
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }

        [JsonIgnore]
        public string UserId { get { return Content.SenderUserId; } }
    }
}

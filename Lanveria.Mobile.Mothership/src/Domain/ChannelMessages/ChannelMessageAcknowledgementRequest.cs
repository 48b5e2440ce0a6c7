/*
 * Models a user's acknowledgement that a channel message was received. It is read from a JSON body
 * whose "payload" holds the channel, message and user ids, the receipt time and a signature. The
 * digest joins the type's mapping string and the message id with an underscore. Sign stores an RSA
 * signature of that digest in the payload, and SignatureReceived reads it back from there.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessageAcknowledgementRequest : UserResponseMessageBase
    {
        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }

        [JsonProperty("payload")]
        public ChannelMessageAcknowledgementContent Content { get; set; }

        public string SignatureReceived => Content.Signature;

        /// <summary>
        /// Content must be set before this is read, because both the signature and the digest reach
        /// into it.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageAcknowledgementRequest)] + "_" + Content.MessageId; 

        /// <summary>
        /// Overwrites any signature already in the payload. Call it after MessageId is final,
        /// because a later change alters the digest.
        /// </summary>
        public void Sign(string privateKey)
        {
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }

        public string UserId => Content.UserId;


        public class ChannelMessageAcknowledgementContent
        {
            [JsonProperty("cid")]
            public string ChannelId { get; set; }

            [JsonProperty("mid")]
            public string MessageId { get; set; }

            [JsonProperty("uid")]
            public string UserId { get; set; }

            [JsonProperty("time_received")]
            public DateTime TimeReceived { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
            
        }
    }
}

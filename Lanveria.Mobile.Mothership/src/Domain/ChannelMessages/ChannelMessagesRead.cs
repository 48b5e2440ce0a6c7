/*
 * Carries a read receipt for one or more channel messages. ChannelMessagesReadRequest is the JSON
 * wire shape, with an encryption-key field and a payload, and FromResponse flattens a decoded
 * request into a ChannelMessagesRead holding the message ids, the reader and the read time. Sign
 * fills Content.Signature in place from a digest, so Content and its MessageIds must be set before
 * it is called.
 */
using System;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessagesRead
    {
        public string[] MessageIds { get; set; }
        public string UserId { get; set; }
        public DateTime TimeRead { get; set; }

        /// <summary>
        /// Reads only the payload, so a request whose Content is null throws here.
        /// </summary>
        public static ChannelMessagesRead FromResponse(ChannelMessagesReadRequest decodedMessage)
        {
            return new ChannelMessagesRead()
            {
                MessageIds = decodedMessage.Content.MessageIds,
                UserId = decodedMessage.UserId,
                TimeRead = decodedMessage.Content.TimeRead,
            };
        }
    }

    public class ChannelMessagesReadRequest : UserResponseMessageBase
    {
        [JsonProperty("payload_enc_key")]
        public string PayloadEncryptionKey { get; set; }
        [JsonProperty("payload")]
        public ChannelMessagesReadContent Content { get; set; }

        public string SignatureReceived => Content.Signature;
        /// <summary>
        /// Uses the type string mapped for ChannelMessageAcknowledgementRequest and only the first
        /// id, e.g. ids a and b give "&lt;type&gt;_a"; an empty id array throws.
        /// </summary>
        public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageAcknowledgementRequest)]}_{Content.MessageIds[0]}";
        public void Sign(string privateKey)
        {
            Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
        }
        public string UserId => Content.UserId;


        public class ChannelMessagesReadContent
        {
            [JsonProperty("cid")]
            public string ChannelId { get; set; }
            [JsonProperty("mids")]
            public string[] MessageIds { get; set; }
            [JsonProperty("uid")]
            public string UserId { get; set; }
            [JsonProperty("time_read")]
            public DateTime TimeRead { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }

        }
    }

}

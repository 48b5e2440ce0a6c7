/*
 * Server reply to opening a one-to-one channel. It names both users as user_id1 and user_id2,
 * together with the channel, network and acknowledgement ids, the key pair and a signature. Its
 * signature members follow the private group open reply, building the digest from this type's
 * mapping value and the channel id.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class OpenPrivateMessageChannelResponseMessage : ResponseMessageBase,
        ServerResponseMessage, MessageWithTimeToken
    {
        [JsonProperty("payload")] public OpenPrivateMessageChannelResponseMessageContent Content { get; set; }

        /// <summary>
        /// Mapping value M and channel id abc give "M_abc"; a missing payload makes this getter and
        /// the two below it throw NullReferenceException.
        /// </summary>
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(OpenPrivateMessageChannelResponseMessage)] + "_" +
            Content.ChannelId;

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        /// <summary>
        /// Serves MessageWithTimeToken and has no JsonProperty name, unlike the payload fields.
        /// </summary>
        public long TimeToken { get; set; }

        public class OpenPrivateMessageChannelResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("user_id1")]
            public string UserId1 { get; set; }
            [JsonProperty("user_id2")]
            public string UserId2 { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * Server reply to opening a private group channel. Newtonsoft reads "payload" into Content, and
 * the ServerResponseMessage members are derived from it. The signature digest is rebuilt from this
 * type's entry in LanveriaMessageTypeMapping and the channel id. The received signature and the
 * network id are read straight from the payload, and TimeToken serves MessageWithTimeToken.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class OpenPrivateGroupChannelResponseMessage : ResponseMessageBase,
        ServerResponseMessage, MessageWithTimeToken
    {
        [JsonProperty("payload")] public OpenPrivateGroupChannelResponseMessageContent Content { get; set; }

        /// <summary>
        /// Built as mapping value, underscore, channel id: a mapping value M and a channel id abc
        /// give "M_abc".
        /// </summary>
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(OpenPrivateGroupChannelResponseMessage)] + "_" +
            Content.ChannelId;

        /// <summary>
        /// This getter, NetworkId and SignatureDigest all read through Content, so each throws
        /// NullReferenceException when the payload was absent.
        /// </summary>
        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        /// <summary>
        /// NameOfChannelReceivedOn and TimeToken carry no JsonProperty name, unlike the payload
        /// fields, and stay writable after decoding.
        /// </summary>
        public string NameOfChannelReceivedOn { get; set; }

        public long TimeToken { get; set; }

        public class OpenPrivateGroupChannelResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("topic")]
            public string Topic { get; set; }
            [JsonProperty("is_muted")]
            public bool IsMuted { get; set; }
            [JsonProperty("cnl_enc_key_ver")]
            public string ChannelEncryptionKeyVersion { get; set; }
            [JsonProperty("client_id")]
            public string MessageCorrelationId { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_brd_id")]
            public string BroadcastChannelId { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

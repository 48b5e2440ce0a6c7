/*
 * Maps the server's JSON reply to opening a public group channel and exposes the values that
 * signature checking needs. The digest combines this type's registered mapping name with the
 * payload's channel id, and the received signature comes from the payload.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class OpenPublicGroupChannelResponseMessage : ResponseMessageBase,
        ServerResponseMessage, MessageWithTimeToken
    {
        [JsonProperty("payload")] public OpenPublicGroupChannelResponseMessageContent Content { get; set; }

        /// <summary>
        /// Example: for mapping value M and channel id C, the digest is "M_C". If Content is null,
        /// reading the digest throws.
        /// </summary>
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(OpenPublicGroupChannelResponseMessage)] + "_" +
            Content.ChannelId;

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        /// <summary>
        /// Holds the message's time token; PublicGroupChannelOpened.FromResponse copies it into
        /// ServerCreationTimeToken.
        /// </summary>
        public long TimeToken { get; set; }

        public class OpenPublicGroupChannelResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("topic")]
            public string Topic { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * Maps the server's JSON reply about a user joining a public group and exposes the values that
 * signature checking needs. The digest is built from this type's registered mapping name, and the
 * received signature comes from the payload.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class PublicGroupJoinResponseMessage : ResponseMessageBase, ServerResponseMessage
    {
        [JsonProperty("payload")]
        public PublicGroupJoinResponseMessageContent Content { get; set; }

        /// <summary>
        /// Unlike the open-channel response, this digest ends with the name of the channel the
        /// message arrived on, not the payload's channel id. If NameOfChannelReceivedOn is null,
        /// the digest simply ends with the underscore.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PublicGroupJoinResponseMessage)] + "_" + NameOfChannelReceivedOn;

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PublicGroupJoinResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_id")]
            public string UserId { get; set; }

            [JsonProperty("permissions")]
            public int? Permissions { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

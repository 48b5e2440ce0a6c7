/*
 * A server notice that a user joined a patient group. Its payload carries the channel, network and
 * user ids, the admin flag and a signature.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupJoinResponseMessage : ResponseMessageBase, ServerResponseMessage, PatientGroupResponseMessage
    {
        [JsonProperty("payload")]
        public PatientGroupJoinResponseMessageContent Content { get; set; }

        /// <summary>
        /// Unlike the other group notices, this digest ends with NameOfChannelReceivedOn rather
        /// than a payload field, so that property must be set before the signature is checked. If
        /// it is null, the digest ends at the underscore.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PatientGroupJoinResponseMessage)] + "_" + NameOfChannelReceivedOn; 

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PatientGroupJoinResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_id")]
            public string UserId { get; set; }

            [JsonProperty("is_admin")]
            public bool IsAdmin { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

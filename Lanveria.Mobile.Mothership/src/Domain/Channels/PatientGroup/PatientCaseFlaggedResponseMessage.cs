/*
 * Models a server message reporting a flagged patient case. Newtonsoft.Json reads its fields from
 * a "payload" object, and the message derives the values used for signature checking and network
 * routing from that payload.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientCaseFlaggedResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public PatientCaseFlaggedResponseMessageContent Content { get; set; }

        /// <summary>
        /// The digest is the mapped type name, an underscore, then the channel id with every
        /// "patient." removed. For example, channel "patient.42" gives a digest ending in "_42".
        /// </summary>
        public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(PatientCaseFlaggedResponseMessage)]}_{Content.ServerChannelId.Replace("patient.", "")}";
        /// <summary>
        /// Computed from Content on each read, so it throws if the payload was absent.
        /// </summary>
        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;
        
        public string NameOfChannelReceivedOn { get; set; }

        public class PatientCaseFlaggedResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ServerChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_id")]
            public string UserId { get; set; }

            [JsonProperty("priority_flag")]
            public string PriorityFlag { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * A server notice that a patient group was closed. Its payload names the channel, the network and
 * the closing user, and carries a signature. The digest to check SignatureReceived against is the
 * type's mapping string, an underscore and the channel id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupCloseResponseMessage : ResponseMessageBase, ServerResponseMessage
    {
        [JsonProperty("payload")]
        public PatientGroupCloseResponseMessageContent Content { get; set; }

        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PatientGroupCloseResponseMessage)] + "_" + Content.ChannelId; 

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        /// <summary>
        /// Has no JsonProperty attribute and plays no part in this type's digest.
        /// </summary>
        public string NameOfChannelReceivedOn { get; set; }

        public class PatientGroupCloseResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("closed_by")]
            public string ClosedBy { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * A server notice that a patient group was renamed. Its payload carries the new name, the updater,
 * the update time and a signature. The digest checked against SignatureReceived is the mapping
 * string, an underscore and the new name.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupRenameResponseMessage : ResponseMessageBase, ServerResponseMessage
    {
        [JsonProperty("payload")]
        public PatientGroupRenameResponseMessageContent Content { get; set; }

        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PatientGroupRenameResponseMessage)] + "_" + Content.PatientName; 

        public string SignatureReceived => Content.Signature;
        
        public string NetworkId => Content.NetworkId;
        
        public string NameOfChannelReceivedOn { get; set; }

        public class PatientGroupRenameResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("grp_name")]
            public string PatientName { get; set; }

            [JsonProperty("update_by")]
            public string UpdateByUserId { get; set; }

            /// <summary>
            /// NullValueHandling.Ignore makes Json.NET skip a null update_ts, so the long keeps its
            /// default of 0 instead of failing to convert null. A missing key also leaves 0.
            /// </summary>
            [JsonProperty("update_ts", NullValueHandling = NullValueHandling.Ignore)]
            public long UpdateTimeStamp { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

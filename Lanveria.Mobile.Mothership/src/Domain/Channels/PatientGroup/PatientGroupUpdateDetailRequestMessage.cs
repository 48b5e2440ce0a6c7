/*
 * Request body replacing a patient group's detail text and HL7 data. When the matching update
 * notice arrives, the detail string is split on '|' into identifiers and case details.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupUpdateDetailRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("hl7")]
        public string HL7Data { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

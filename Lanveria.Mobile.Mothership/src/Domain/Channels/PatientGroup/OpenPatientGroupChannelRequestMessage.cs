/*
 * Request body for opening a new patient group channel. It carries the network, the member user
 * ids and the admin ids as separate lists, a correlation id, and the group name. A nested patient
 * block holds the identifiers, details and HL7 data.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class OpenPatientGroupChannelRequestMessage    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

        [JsonProperty("admin_ids")]
        public List<string> AdminIds { get; set; }

        [JsonProperty("client_id")]
        public string MessageCorrelationId { get; set; }

        /// <summary>
        /// The patient name is what gets sent as the group name.
        /// </summary>
        [JsonProperty("grp_name")]
        public string PatientName { get; set; }

        [JsonProperty("patient")]
        public PatientModel Patient { get; set; }

        public class PatientModel
        {
            [JsonProperty("identifier")]
            public string PatientIdentifiers { get; set; }

            [JsonProperty("details")]
            public string PatientDetails { get; set; }

            [JsonProperty("hl7")]
            public string HL7Data { get; set; }
        }
    }
}

/*
 * Request body reopening a patient group channel with the given lists of member ids and admin ids.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class ReOpenPatientGroupChannelRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_ids")]
        public List<string> UserIds { get; set; }

        [JsonProperty("admin_ids")]
        public List<string> AdminIds { get; set; }

        /// <summary>
        /// A correlation id, sent under the client_id key.
        /// </summary>
        [JsonProperty("client_id")]
        public string MessageCorrelationId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

/*
 * Request body searching a network's existing patient cases with the free-text query sent as q.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class SearchExistingPatientCasesRequestMessage
    {
            [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("q")]
        public string Query { get; set; }
    }
}

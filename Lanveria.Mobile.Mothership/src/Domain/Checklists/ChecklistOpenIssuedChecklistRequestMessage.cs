/*
 * JSON request body naming a network, an issued checklist id and a channel, the channel sent under
 * stream_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistOpenIssuedChecklistRequestMessage
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }

        [JsonProperty("issued_checklist_id")]
        public string IssuedChecklistId { get; set; }
        
        [JsonProperty("stream_id")]
        public string ServerChannelId { get; set; }
    }
}

/*
 * JSON request body carrying only the network id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistListRequestMessage
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }
    }
}

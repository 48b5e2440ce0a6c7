/*
 * JSON request body naming a network and a channel, the latter under stream_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistRequestJWTRequestMessage
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }

        [JsonProperty("stream_id")]
        public string ServerChannelId { get; set; }
    }
}

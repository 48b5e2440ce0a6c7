/*
 * Request body carrying a network id and an on-call flag, sent as net_id and on_call.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class NetworkUserOnCallRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("on_call")]
        public bool OnCall { get; set; }
    }
}

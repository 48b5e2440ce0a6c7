/*
 * JSON request body carrying just a network id under net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class NetworkBrandingRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

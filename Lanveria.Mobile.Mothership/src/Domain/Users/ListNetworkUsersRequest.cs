/*
 * A Json.NET request body that carries only a network id, under the key net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class ListNetworkUsersRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

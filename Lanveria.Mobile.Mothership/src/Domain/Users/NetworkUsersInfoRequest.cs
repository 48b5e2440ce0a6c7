/*
 * A Json.NET request body that asks about several users of one network at once, by an array of
 * ids.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class NetworkUsersInfoRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_ids")]
        public string[] UserIds { get; set; }
    }
}

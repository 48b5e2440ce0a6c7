/*
 * A Json.NET request body that names one user of one network by net_id and user_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class NetworkUserInfoRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }
    }
}

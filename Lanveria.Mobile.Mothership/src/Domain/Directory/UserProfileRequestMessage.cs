/*
 * Request body naming the user and the network whose profile is wanted, as user_id and net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class UserProfileRequestMessage
    {
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

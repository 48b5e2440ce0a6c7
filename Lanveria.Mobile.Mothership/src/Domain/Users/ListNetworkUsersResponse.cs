/*
 * The Json.NET shape of a reply that lists a network's users. Its payload object holds the network
 * id and an array of user id strings, next to whatever ResponseMessageBase contributes.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class ListNetworkUsersResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public ListNetworkUsersResponseContent Content { get; set; }

        public class ListNetworkUsersResponseContent
        {
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_ids")]
            public string[] UserIds { get; set; }
        }
    }
}

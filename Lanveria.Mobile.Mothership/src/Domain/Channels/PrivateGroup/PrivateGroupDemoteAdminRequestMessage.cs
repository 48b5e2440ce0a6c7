/*
 * Request body for demoting one admin; PrivateGroupChannel.DemoteAdmin encodes it with the JSON
 * names "net_id", "cnl_id" and "user_id".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupDemoteAdminRequestMessage
    {
        [JsonProperty(PropertyName = "net_id")]
        public string NetworkId { get; set; }

        [JsonProperty(PropertyName = "cnl_id")]
        public string ServerChannelId { get; set; }

        [JsonProperty(PropertyName = "user_id")]
        public string UserId { get; set; }
    }
}

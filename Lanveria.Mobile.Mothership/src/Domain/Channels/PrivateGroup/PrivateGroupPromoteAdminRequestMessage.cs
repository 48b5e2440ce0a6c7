/*
 * Request body for promoting a member to admin in a private group channel. It names the network,
 * the server channel and the user to promote.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupPromoteAdminRequestMessage    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
        [JsonProperty("user_id")]
        public string UserId { get; set; }
    }
}

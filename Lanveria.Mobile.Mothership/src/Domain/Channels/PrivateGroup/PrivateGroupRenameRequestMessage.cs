/*
 * Request body for renaming a private group channel. It sends the network, the new group name and
 * the server channel id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupRenameRequestMessage    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
        [JsonProperty("grp_name")]
        public string GroupName { get; set; }
        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }

    }
}

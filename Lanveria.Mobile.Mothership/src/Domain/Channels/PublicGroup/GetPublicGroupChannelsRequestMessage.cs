/*
 * Serializes to JSON with the network id under the key "net_id".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class GetPublicGroupChannelsRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

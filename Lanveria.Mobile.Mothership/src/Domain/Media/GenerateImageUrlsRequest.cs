/*
 * JSON request body naming a network and a channel under the keys net_id and cnl_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class GenerateImageUrlsRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ChannelId { get; set; }
    }
}

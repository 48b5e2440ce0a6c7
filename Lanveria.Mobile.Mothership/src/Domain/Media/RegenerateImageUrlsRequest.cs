/*
 * Request body like the generate request, holding a network id and a channel id. It adds a urls
 * list that carries existing URL strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class ReGenerateImageUrlsRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ChannelId { get; set; }

        [JsonProperty("urls")]
        public List<string> OriginalUrls { get; set; }
    }
}

/*
 * Request body for a directory search: the network id as net_id and the search text as q.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class SearchDirectoryRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("q")]
        public string Query { get; set; }

    }
}

/*
 * JSON body asking for pins across a network, identified only by net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class GetPinnedMessagesRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

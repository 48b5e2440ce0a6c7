/*
 * JSON body asking the server for the pins of one channel in a network, sent as net_id and cnl_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class GetPinnedMessagesForChannelRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

/*
 * Request body asking for the one-to-one message channels of a network, sent as net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class GetPrivateMessageChannelsRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

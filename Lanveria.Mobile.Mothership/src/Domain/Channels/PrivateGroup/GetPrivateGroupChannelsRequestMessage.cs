/*
 * Request body asking for the private group channels of one network, sent as net_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class GetPrivateGroupChannelsRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

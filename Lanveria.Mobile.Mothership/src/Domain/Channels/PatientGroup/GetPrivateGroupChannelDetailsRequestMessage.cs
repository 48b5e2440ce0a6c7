/*
 * Request body asking for a private group channel's details, serialized with short JSON keys for
 * the network and channel id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPrivateGroupChannelDetailsRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

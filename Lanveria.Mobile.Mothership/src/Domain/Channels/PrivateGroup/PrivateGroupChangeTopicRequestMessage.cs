/*
 * Request body for changing a group topic; PrivateGroupChannel.UpdateFields encodes it with the
 * JSON names "net_id", "topic" and "cnl_id".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChangeTopicRequestMessage
    {
        [JsonProperty(PropertyName = "net_id")]
        public string NetworkId { get; set; }

        [JsonProperty(PropertyName = "topic")]
        public string Topic { get; set; }

        [JsonProperty(PropertyName = "cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

/*
 * Request body to open a one-to-one channel; PrivateMessageChannel.Open puts the other party's id
 * in UserId.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class OpenPrivateMessageChannelRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }
    }
}

/*
 * JSON body posted to the unpin endpoint, naming the pin by pin_id and its channel by cnl_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class UnpinMediaRequestMessage
    {
        [JsonProperty("pin_id")]
        public string MessageId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

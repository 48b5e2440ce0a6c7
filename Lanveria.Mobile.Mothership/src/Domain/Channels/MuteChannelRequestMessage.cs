using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Message for muting channel
    /// </summary>
    public class MuteChannelRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
        
        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }

        /// <summary>
        /// Gets/Sets if physical channel should be muted
        /// </summary>
        [JsonProperty("mute")]
        public bool Mute { get; set; }
    }
}

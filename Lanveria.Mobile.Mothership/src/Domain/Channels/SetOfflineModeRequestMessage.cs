using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Message for turning the user's offline (silent) mode on or off
    /// </summary>
    public class SetOfflineModeRequestMessage
    {
        [JsonProperty("is_offline")]
        public bool IsOffline { get; set; }
    }
}

using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.PushNotifications
{
    /// <summary>
    /// Represents the data structure used when sending a device token to the server
    /// </summary>
    public class DeviceRegisterRequestMessage
    {
        [JsonProperty("device_token")]
        public string DeviceToken { get; set; }

        [JsonProperty("device_os")]
        public int DeviceOs { get; set; }
    }
}

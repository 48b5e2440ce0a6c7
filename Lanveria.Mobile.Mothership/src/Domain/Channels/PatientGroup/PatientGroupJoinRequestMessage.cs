using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    /// <summary>
    /// This can be sent only by the network admin 
    /// </summary>
    public class PatientGroupJoinRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("is_admin")]
        public bool IsAdmin { get; set; }  
    }
}

using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Infrastructure.Protocol
{
    /// <summary>
    /// Envelope fields of the messages users send to each other. Each message declares its own
    /// payload_enc_key and payload.
    /// </summary>
    public abstract class UserResponseMessageBase
    {
        [JsonProperty("m_type")]
        public string MessageType { get; set; }

        [JsonProperty("sender_id")]
        public string SenderId { get; set; }

        [JsonProperty("is_enc")]
        public bool IsEncrypted { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}

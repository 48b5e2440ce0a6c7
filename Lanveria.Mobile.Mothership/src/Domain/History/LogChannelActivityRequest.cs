/*
 * Request body for logging activity in a channel; Newtonsoft serializes each property under its
 * snake_case key, and TimeToken goes out as "ts".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.History
{
    public class LogChannelActivityRequest
    {
        [JsonProperty("channel_id")]
        public string ChannelId { get; set; }

        [JsonProperty("ts")]
        public long TimeToken { get; set; }

        [JsonProperty("message_type")]
        public string MessageType { get; set; }

        [JsonProperty("sender_id")]
        public string SenderId { get; set; }
    }
}

/*
 * Maps PubNub's v2 subscribe reply, whose JSON uses single-letter keys, onto readable properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lanveria.Mobile.Pubnub
{
    /// <summary>
    /// The reply of PubNub's v2 subscribe call.
    /// </summary>
    public class PubnubSubscribeResponse
    {
        [JsonProperty("t")]
        public TimeTokenMetadata Metadata { get; set; }

        /// <summary>
        /// Starts as an empty list, so a reply without an "m" key gives no messages rather than
        /// null.
        /// </summary>
        [JsonProperty("m")]
        public List<SubscribeMessage> Messages { get; set; } = new List<SubscribeMessage>();

        public class TimeTokenMetadata
        {
            /// <summary>
            /// Kept as a string here, unlike the long that the time call returns.
            /// </summary>
            [JsonProperty("t")]
            public string TimeToken { get; set; }

            [JsonProperty("r")]
            public int Region { get; set; }
        }

        public class SubscribeMessage
        {
            [JsonProperty("c")]
            public string Channel { get; set; }

            /// <summary>
            /// A JToken keeps the message body in whatever JSON shape it was published in.
            /// </summary>
            [JsonProperty("d")]
            public JToken Payload { get; set; }

            [JsonProperty("p")]
            public TimeTokenMetadata PublishTimeTokenMetadata { get; set; }
        }
    }
}

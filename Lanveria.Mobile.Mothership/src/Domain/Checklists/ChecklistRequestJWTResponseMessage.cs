/*
 * Server answer carrying a network id and a JWT string inside its data object.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistRequestJWTResponseMessage : ApiServerResponseMessage
    {
        /// <summary>
        /// Gets/Sets the Content of the current ChecklistRequestJWTResponseMessage
        /// </summary>
        [JsonProperty("data")]
        public ChecklistRequestJWTResponseMessageContent Content { get; set; }
        
        public class ChecklistRequestJWTResponseMessageContent
        {
            [JsonProperty("network_id")]
            public string NetworkId { get; set; }

            /// <summary>
            /// The setter is internal, so code outside this assembly can read the token but not
            /// replace it. Deserialization still fills it because of the JsonProperty attribute.
            /// </summary>
            [JsonProperty("jwt")]
            public string JWTToken { get; internal set; }
        }
    }
}

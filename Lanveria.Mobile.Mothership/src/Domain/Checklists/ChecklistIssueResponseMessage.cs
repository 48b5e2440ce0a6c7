/*
 * Server answer to an issue request. Its data object repeats the network, channel and checklist
 * ids and adds the issued checklist id and a JWT.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistIssueResponseMessage : ApiServerResponseMessage
    {
        /// <summary>
        /// Gets/Sets the Content of the current ChecklistIssueResponseMessage
        /// </summary>
        [JsonProperty("data")]
        public ChecklistIssueResponseContent Content { get; set; }

        public class ChecklistIssueResponseContent
        {
            [JsonProperty("network_id")]
            public string NetworkId { get; set; }
            
            [JsonProperty("stream_id")]
            public string ServerChannelId { get; set; }
            
            [JsonProperty("checklist_id")]
            public long ChecklistId { get; set; }

            [JsonProperty("issued_checklist_id")]
            public string IssuedChecklistId { get; set; }

            /// <summary>
            /// Kept as the raw token string; nothing in this type decodes or checks it.
            /// </summary>
            [JsonProperty("jwt")]
            public string ChecklistJWT { get; set; }
        }
    }
}

/*
 * Server answer for one issued checklist, giving its network, issued id, name, description, status
 * and a JWT inside the data object.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistOpenIssuedChecklistResponseMessage : ApiServerResponseMessage
    {
        /// <summary>
        /// Gets/Sets the Content of the current ChecklistOpenIssuedChecklistResponseMessage
        /// </summary>
        [JsonProperty("data")]
        public ChecklistOpenIssuedChecklistResponseContent Content { get; set; }
        
        public class ChecklistOpenIssuedChecklistResponseContent
        {
            [JsonProperty("network_id")]
            public string NetworkId { get; set; }

            [JsonProperty("issued_checklist_id")]
            public string IssuedChecklistId { get; set; }

            /// <summary>
            /// Name and description use the same JSON keys as the list responses, checklist_name
            /// and checklist_description.
            /// </summary>
            [JsonProperty("checklist_name")]
            public string Name { get; set; }

            [JsonProperty("checklist_description")]
            public string Description { get; set; }

            [JsonProperty("checklist_status")]
            public string Status { get; set; }

            [JsonProperty("jwt")]
            public string ChecklistJWT { get; set; }
        }
    }
}

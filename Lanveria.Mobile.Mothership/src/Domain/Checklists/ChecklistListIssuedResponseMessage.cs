/*
 * Server answer listing issued checklists under data.issued. Each IssuedChecklist entry is what
 * ChecklistDataItem's issued-checklist constructor copies into a local item.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistListIssuedResponseMessage : ApiServerResponseMessage
    {
        /// <summary>
        /// Gets/Sets the Content of the current IssuedChecklist
        /// </summary>
        [JsonProperty("data")]
        public ChecklistListIssuedResponseContent Content { get; set; }
        
        public class ChecklistListIssuedResponseContent
        {
            /// <summary>
            /// Left null when the issued key is absent from the data object, so callers must check
            /// for null as well as for an empty list.
            /// </summary>
            [JsonProperty("issued")]
            public List<IssuedChecklist> IssuedChecklists { get; set; }

        }

        public class IssuedChecklist
        {
            [JsonProperty("checklist_id")]
            public long CheckListId { get; set; }

            [JsonProperty("issued_checklist_id")]
            public string IssuedCheckListId { get; set; }

            [JsonProperty("checklist_name")]
            public string ChecklistName { get; set; }

            [JsonProperty("checklist_description")]
            public string ChecklistDescription { get; set; }

            /// <summary>
            /// Copied unchanged into ChecklistDataItem.Status, whereas template entries from the
            /// plain list always get new.
            /// </summary>
            [JsonProperty("checklist_status")]
            public string Status { get; set; }

            [JsonProperty("create_ts")]
            public long CreateTS { get; set; }
        }
    }
}

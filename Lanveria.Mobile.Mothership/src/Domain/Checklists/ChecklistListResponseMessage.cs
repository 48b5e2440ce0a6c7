/*
 * Server answer listing a network's checklist templates. Each CheckList carries only id, name and
 * description, which ChecklistDataItem turns into an item with status new.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistListResponseMessage : ApiServerResponseMessage
    {
        /// <summary>
        /// Gets/Sets the Content of the current CheckList
        /// </summary>
        [JsonProperty("data")]
        public ChecklistListResponseContent Content { get; set; }
        
        public class ChecklistListResponseContent
        {
            [JsonProperty("network_id")]
            public string NetworkId { get; set; }

            /// <summary>
            /// Read from the key check_lists and left null when that key is missing.
            /// </summary>
            [JsonProperty("check_lists")]
            public List<CheckList> Checklists { get; set; }
        }

        public class CheckList
        {
            [JsonProperty("checklist_id")]
            public long CheckListId { get; set; }

            [JsonProperty("checklist_name")]
            public string ChecklistName { get; set; }

            [JsonProperty("checklist_description")]
            public string ChecklistDescription { get; set; }
        }
    }
}

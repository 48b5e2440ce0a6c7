/*
 * Checklist entry held by the app, built either from plain values or from one entry of a server
 * checklist-list or issued-checklist-list response.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.Checklists
{
    public class ChecklistDataItem
    {
        public long ChecklistId { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }

        public String Status { get; set; }

        public String IssuedChecklistId { get; set; }
        
        public long CreateTS { get; set; }

        /// <summary>
        /// Entry for a checklist that has not been issued: Status starts as new, while
        /// IssuedChecklistId stays null and CreateTS stays 0.
        /// </summary>
        public ChecklistDataItem(long checklistId, string name, string description)
        {
            ChecklistId = checklistId;
            Name = name;
            Description = description;
            Status = "new";
        }

        public ChecklistDataItem(long checklistId, string name, string description, string status, string issuedChecklistId, long createTS)
        {
            ChecklistId = checklistId;
            Name = name;
            Description = description;
            Status = status;
            IssuedChecklistId = issuedChecklistId;
            CreateTS = createTS;
        }

        /// <summary>
        /// Entry from the checklist template list. That list has no issue id, status or timestamp,
        /// so the result matches the first constructor: status new, no issue id, CreateTS 0.
        /// </summary>
        public ChecklistDataItem(ChecklistListResponseMessage.CheckList checklist)
        {
            ChecklistId = checklist.CheckListId;
            Name = checklist.ChecklistName;
            Description = checklist.ChecklistDescription;
            Status = "new";
            CreateTS = 0;
        }

        /// <summary>
        /// Entry for an issued checklist: status, issue id and creation timestamp are copied
        /// straight from the server entry instead of the defaults used above.
        /// </summary>
        public ChecklistDataItem(ChecklistListIssuedResponseMessage.IssuedChecklist checklist)
        {
            ChecklistId = checklist.CheckListId;
            Name = checklist.ChecklistName;
            Description = checklist.ChecklistDescription;
            Status = checklist.Status;
            IssuedChecklistId = checklist.IssuedCheckListId;
            CreateTS = checklist.CreateTS;
        }
    }
}

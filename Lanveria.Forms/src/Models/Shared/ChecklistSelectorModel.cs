using System;
using Lanveria.Mobile.Mothership.Domain.Checklists;

namespace Lanveria.Forms.Models.Threads
{
    /// <summary>
    /// A checklist in the picker: a new one from the care space's list, or one already issued
    /// to the thread, which shows its status and the time it was issued.
    /// </summary>
    public class ChecklistSelectorModel : BaseModel
    {
        public ChecklistSelectorModel(ChecklistDataItem checklist)
        {
            ChecklistId = checklist.ChecklistId;
            Name = checklist.Name;
            Description = checklist.Description;
            Status = checklist.Status;
            IssuedChecklistId = checklist.IssuedChecklistId;
            CreateTS = checklist.CreateTS;
        }

        public long ChecklistId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Status { get; set; }

        public string IssuedChecklistId { get; set; }

        public long CreateTS { get; set; }

        public string NameDisplay => string.IsNullOrEmpty(Status) || Status == "new" ? Name : $"{Name} ({Status})";

        /// <summary>
        /// CreateTS is a Unix time in milliseconds; a checklist not yet issued (0) shows no date.
        /// </summary>
        public string DisplayDate => CreateTS == 0 ? string.Empty :
            DateTimeOffset.FromUnixTimeMilliseconds(CreateTS).LocalDateTime.ToString("d MMM yyyy h:mm tt");

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
}

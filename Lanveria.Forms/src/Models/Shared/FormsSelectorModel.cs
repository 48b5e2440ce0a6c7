/*
 * Wraps a FormsListing for a picker, copying its id, name and description; IsSelected raises
 * PropertyChanged so a bound selection control updates when it is set in code.
 */
using Lanveria.Mobile.Mothership.Domain.Forms;

namespace Lanveria.Forms.Models.Threads
{
    public class FormsSelectorModel : BaseModel
    {
        public FormsSelectorModel(FormsListing form)
        {
            FormId = form.FormId;
            Name = form.FormName;
            Description = form.Description;
        }

        public string FormId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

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

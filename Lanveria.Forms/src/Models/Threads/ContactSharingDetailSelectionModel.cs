/*
 * One contact detail offered for sharing. It has a type that picks its icon, a main and a
 * secondary label, the detail object itself, and a selection flag the user toggles.
 */
namespace Lanveria.Forms.Models.Threads
{
    public class ContactSharingDetailSelectionModel : BaseModel
    {
        public ContactSharingDetailSelectionModel(CSDVMType type, string name, string subName, object detail)
        {
            Type = type;
            Name = name;
            SubName = subName;
            Detail = detail;
            // Every detail starts out selected, so a list nobody touches has all of its details
            // selected.
            IsSelected = true;
        }

        public CSDVMType Type { get; }

        public string Name { get; }

        public string SubName { get; }

        public object Detail { get; }

        public string DisplayIcon
        {
            get
            {
                // Phone, email and address each get their own glyph. Any other type falls back to
                // the default glyph.
                switch (Type)
                {
                    case CSDVMType.Phone: return "\uF3F2";
                    case CSDVMType.Email: return "\uF1EE";
                    case CSDVMType.Address: return "\uF34E";
                    default: return "\uF2FC";
                }
            }
        }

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

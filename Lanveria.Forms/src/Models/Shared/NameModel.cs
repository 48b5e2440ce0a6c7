/*
 * Holds a person's title, first name and last name for binding, and derives FullName from them.
 * Each setter raises a change for its own property and also for FullName, so a bound full-name
 * label refreshes whenever any part changes. For example, Title " Dr", FirstName "  " and LastName
 * "X" give "Dr X": the blank part is dropped and the others are trimmed.
 */
using System.Linq;

namespace Lanveria.Forms.Models.Shared
{
    public class NameModel : BaseModel
    {
        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
                // FullName has no backing field, so bindings learn that it changed only through
                // this extra notification. The same holds in the other two setters.
                OnPropertyChanged(nameof(FullName));
            }
        }

        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
                OnPropertyChanged(nameof(FullName));
            }
        }

        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
                OnPropertyChanged(nameof(FullName));
            }
        }

        /// <summary>
        /// The title stored when none is chosen.
        /// </summary>
        public string OptionalValue => string.Empty;

        /// <summary>
        /// The non-empty parts of title, first name and last name, joined by spaces.
        /// </summary>
        public string FullName => string.Join(" ", new[] { Title, FirstName, LastName }.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
    }
}

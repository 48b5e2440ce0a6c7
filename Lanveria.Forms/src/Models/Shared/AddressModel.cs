/*
 * Holds two address lines and a city for binding; each setter raises change for its own property
 * and for the computed FullAddress, so a view bound to FullAddress refreshes whenever any part
 * changes.
 */
using System.Linq;

namespace Lanveria.Forms.Models.Shared
{
    public class AddressModel : BaseModel
    {
        private string _addressLine1;
        public string AddressLine1
        {
            get => _addressLine1;
            set
            {
                _addressLine1 = value;
                OnPropertyChanged(nameof(AddressLine1));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        private string _addressLine2;
        public string AddressLine2
        {
            get => _addressLine2;
            set
            {
                _addressLine2 = value;
                OnPropertyChanged(nameof(AddressLine2));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        private string _addressCity;
        public string AddressCity
        {
            get => _addressCity;
            set
            {
                _addressCity = value;
                OnPropertyChanged(nameof(AddressCity));
                OnPropertyChanged(nameof(FullAddress));
            }
        }

        /// <summary>
        /// The non-empty address lines and city, joined by commas.
        /// </summary>
        public string FullAddress => string.Join(", ", new[] { AddressLine1, AddressLine2, AddressCity }.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim()));
    }
}

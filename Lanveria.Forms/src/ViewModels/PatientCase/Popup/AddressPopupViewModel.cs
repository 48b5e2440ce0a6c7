/*
 * Loads the two address lines and city from an AddressModel into bindable properties for an edit
 * popup. It writes them back to that model only when Done runs, then closes the popup through
 * NavigationService. Until Done runs, edits live on the view model alone, so closing the popup any
 * other way leaves the model as it was.
 */
namespace Lanveria.Forms.ViewModels.PatientCase.Popup
{
    using System.Windows.Input;

    using Xamarin.Forms;

    using Lanveria.Forms.Models.Shared;
    using Lanveria.Forms.Services;

    public class AddressPopupViewModel : BaseViewModel
    {
        #region === ATTRIBUTES ===

        /// <summary>
        /// This is the model that Done writes to. It is assigned once, in the constructor.
        /// </summary>
        private AddressModel _addressModel;
        private string _lineOne;
        private string _lineTwo;
        private string _city;

        #endregion

        // ====================

        #region === PROPERTIES ===

        public string LineOne
        {
            get => _lineOne;
            set
            {
                _lineOne = value;
                OnPropertyChanged(nameof(LineOne));
            }
        }
        public string LineTwo
        {
            get => _lineTwo;
            set
            {
                _lineTwo = value;
                OnPropertyChanged(nameof(LineTwo));
            }
        }
        public string City
        {
            get => _city;
            set
            {
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        // Commands
        public ICommand DoneCommand => new Command<string>(ViewModel => Done());
        #endregion

        #region === CONSTRUCTORS ===

        /// <summary>
        /// The address argument is dereferenced at once, so it must not be null.
        /// </summary>
        public AddressPopupViewModel(AddressModel address)
        {
            _addressModel = address;
            LineOne = _addressModel.AddressLine1;
            LineTwo = _addressModel.AddressLine2;
            City = _addressModel.AddressCity;
        }

        #endregion

        #region === METHODS ===

        // ====================
        #region === COMMANDS ===

        
        public void Done()
        {
            _addressModel.AddressLine1 = LineOne;
            _addressModel.AddressLine2 = LineTwo;
            _addressModel.AddressCity = City;
            // The model is updated before the popup closes, so the caller sees the new values once
            // the popup is gone.
            NavigationService.ClosePopup();
        }

        #endregion
                // ====================

        #endregion
    }
}

using System;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Mobile.ViewModels;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// The invite-a-colleague form: a name, a care space, and either an e-mail address or a mobile
    /// number, chosen the same way as on the login screen.
    /// </summary>
    public class InvitationModel : BaseModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        private CarespaceFilterModel _carespace;
        public CarespaceFilterModel Carespace
        {
            get => _carespace;
            set
            {
                _carespace = value;
                OnPropertyChanged(nameof(Carespace));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        private string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidEmailAddress));
                OnPropertyChanged(nameof(EmailAddressValidationText));
            }
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
            }
        }

        private string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
            }
        }

        public bool IsViaMobile { get; set; }

        /// <summary>
        /// An empty address is not flagged, so no error shows before typing.
        /// </summary>
        public bool IsNotValidEmailAddress =>
            !string.IsNullOrEmpty(_emailAddress) && !new RegexValidationUtilities().IsValidEmail(_emailAddress);

        public string EmailAddressValidationText => IsNotValidEmailAddress ? "Invalid Email Address" : string.Empty;

        /// <summary>
        /// An empty number is not flagged; otherwise this is the inverse of IsValidPhoneNumber.
        /// </summary>
        public bool IsNotValidPhoneNumber => !string.IsNullOrEmpty(_phoneNumber) && !IsValidPhoneNumber;

        public string PhoneNumberValidationText => IsNotValidPhoneNumber ? "Invalid Phone Number" : string.Empty;

        /// <summary>
        /// Three characters or fewer, or a missing country code, fail without calling the
        /// validator; an exception from the validator also counts as a failure.
        /// </summary>
        public bool IsValidPhoneNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(_phoneNumber) && !string.IsNullOrEmpty(_countryCode) && _phoneNumber.Length > 3)
                {
                    try
                    {
                        return MobileNumberValidation.Validate(_countryCode, _phoneNumber).Result == ValidationResult.Results.Success;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error on phone number " + ex.Message);
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// A name and a care space are required, and the chosen detail must pass: the e-mail address
        /// when the e-mail entry shows, otherwise the mobile number.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_name) || _carespace == null)
                {
                    return false;
                }
                if (DisplayEmailEntry)
                {
                    return !string.IsNullOrEmpty(_emailAddress) && !IsNotValidEmailAddress;
                }
                return DisplayPhoneNumberEntry && IsValidPhoneNumber;
            }
        }

        private bool _displayEmailEntry;
        public bool DisplayEmailEntry
        {
            get => _displayEmailEntry;
            set
            {
                _displayEmailEntry = value;
                OnPropertyChanged(nameof(DisplayEmailEntry));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(MobileBackgroundColor));
                OnPropertyChanged(nameof(EmailBackgroundColor));
            }
        }

        private bool _displayPhoneNumberEntry;
        public bool DisplayPhoneNumberEntry
        {
            get => _displayPhoneNumberEntry;
            set
            {
                _displayPhoneNumberEntry = value;
                OnPropertyChanged(nameof(DisplayPhoneNumberEntry));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        private bool _displayviaLabels = true;
        public bool DisplayviaLabels
        {
            get => _displayviaLabels;
            set
            {
                _displayviaLabels = value;
                OnPropertyChanged(nameof(DisplayviaLabels));
                OnPropertyChanged(nameof(NotDisplayviaLabels));
                OnPropertyChanged(nameof(MobileBackgroundColor));
                OnPropertyChanged(nameof(EmailBackgroundColor));
            }
        }

        public bool NotDisplayviaLabels => !_displayviaLabels;

        /// <summary>
        /// Once a method is chosen it gets the light background and the other keeps the default.
        /// </summary>
        public Color MobileBackgroundColor => !DisplayviaLabels && !DisplayEmailEntry ?
            (Color)Xamarin.Forms.Application.Current.Resources["BackgroundLightColor"] :
            (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"];

        public Color EmailBackgroundColor => !DisplayviaLabels && DisplayEmailEntry ?
            (Color)Xamarin.Forms.Application.Current.Resources["BackgroundLightColor"] :
            (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"];
    }
}

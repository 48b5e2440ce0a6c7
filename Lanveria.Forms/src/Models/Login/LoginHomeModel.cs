/*
 * Backs the login screen where the user first chooses email or mobile and then enters the chosen
 * value. DisplayviaLabels starts true for the chooser, and together with DisplayEmailEntry it
 * drives the title and the two option background colours. Validation runs in the getters: the
 * email goes through RegexValidationUtilities, and the phone, built from CountryCode and
 * LineNumber, goes through MobileNumberValidation. Setters raise notifications for the computed
 * properties that read their value, so bindings refresh.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Mobile.ViewModels;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Login
{
    public class LoginHomeModel : BaseModel
    {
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
        private string _lineNumber;
        /// <summary>
        /// Composes an international number from its parts: CountryCode "44" and a LineNumber of
        /// "0123456", which reads as "123456", give "+44123456".
        /// </summary>
        public string PhoneNumber => $"+{CountryCode}{LineNumber}";

        public string LineNumber
        {
            get
            {
                // Reading strips one leading zero and stores the shortened value back without a
                // change notification, so "0123456" becomes "123456". Each read removes at most
                // one zero: "00123" reads as "0123" the first time and "123" the next.
                if (_lineNumber.IsNotNullOrEmpty() && _lineNumber.StartsWith("0"))
                {
                    _lineNumber = _lineNumber.Substring(1);
                }
                return _lineNumber;
            }
            set
            {
                _lineNumber = value;
                OnPropertyChanged(nameof(LineNumber));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
                OnPropertyChanged(nameof(PhoneNumberValidationText));
            }
        }
        public bool IsNotValidEmailAddress
        {
            get
            {
                // An empty email is not flagged, so no error shows before the user types; a
                // non-empty email is flagged only when the regex check fails.
                if (!string.IsNullOrEmpty(_emailAddress))
                {
                    if (new RegexValidationUtilities().IsValidEmail(_emailAddress))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public bool IsNotValidPhoneNumber
        {
            get
            {
                if (string.IsNullOrEmpty(LineNumber))
                {
                    return false;
                }
                return !IsValidPhoneNumber;
            }
        }

        public bool IsValidPhoneNumber
        {
            get
            {
                // Requires both parts and at least four characters of line number before asking
                // MobileNumberValidation. Any exception it throws is written to the console, and
                // the number is then treated as invalid instead of the exception escaping the
                // getter.
                if (!string.IsNullOrEmpty(LineNumber) && !string.IsNullOrEmpty(CountryCode) && LineNumber.Length > 3)
                {
                    try
                    {
                        ValidationResult validationResult = MobileNumberValidation.Validate(CountryCode, LineNumber);
                        if (validationResult.Result == ValidationResult.Results.Success)
                        {
                            return true;
                        }
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error on phone number " + ex.Message);
                        return false;
                    }
                }
                return false;
            }
        }

        public bool IsValid
        {
            get
            {
                // With neither value entered, the form is invalid. Otherwise the entry mode
                // decides: in email mode only the email regex counts and the phone is ignored. In
                // any other mode the phone entry must be shown and valid, so with neither mode
                // flag set this returns false.
                if (string.IsNullOrEmpty(_emailAddress) && string.IsNullOrEmpty(LineNumber))
                {
                    return false;
                }
                else
                {
                    if (DisplayEmailEntry)
                    {
                        return new RegexValidationUtilities().IsValidEmail(_emailAddress);
                    }
                    return DisplayPhoneNumberEntry && IsValidPhoneNumber;
                }
            }
        }

        public string _countryCode;
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidPhoneNumber));
            }
        }

        /// <summary>
        /// Chooses which entry is active; its setter also re-notifies the title and both background
        /// colours, because all three read it.
        /// </summary>
        private bool _displayEmailEntry;
        public bool DisplayEmailEntry
        {
            get => _displayEmailEntry;
            set
            {
                _displayEmailEntry = value;
                OnPropertyChanged(nameof(DisplayEmailEntry));
                OnPropertyChanged(nameof(TitleLabel));
                OnPropertyChanged(nameof(MobileBackgroundColor));
                OnPropertyChanged(nameof(EmailBackgroundColor));
            }
        }

        public Color MobileBackgroundColor
        {
            get
            {
                // While the chooser is showing, both options use BackgroundColor; once a choice is
                // made, the chosen option gets BackgroundLightColor. Both colours are looked up in
                // the application resources on each read.
                if (!DisplayviaLabels)
                {
                    if (!DisplayEmailEntry)
                    {
                        return (Color)(App.Current.Resources["BackgroundLightColor"]);
                    }
                }
                return (Color)(App.Current.Resources["BackgroundColor"]);
            }
        }
        public Color EmailBackgroundColor
        {
            get
            {
                if (!DisplayviaLabels)
                {
                    if (DisplayEmailEntry)
                    {
                        return (Color)(App.Current.Resources["BackgroundLightColor"]);
                    }
                }
                return (Color)(App.Current.Resources["BackgroundColor"]);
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
                OnPropertyChanged(nameof(TitleLabel));
            }
        }

        /// <summary>
        /// Starts true, so the screen opens on the chooser and TitleLabel asks how to log in.
        /// </summary>
        private bool _displayviaLabels = true;

        public bool DisplayviaLabels
        {
            get => _displayviaLabels;
            set
            {
                _displayviaLabels = value;
                OnPropertyChanged(nameof(DisplayviaLabels));
                OnPropertyChanged(nameof(NotDisplayviaLabels));
            }
        }

        private bool _displayLogin;
        public bool DisplayLogin
        {
            get => _displayLogin;
            set
            {
                _displayLogin = value;
                OnPropertyChanged(nameof(DisplayLogin));
            }
        }

        public bool NotDisplayviaLabels
        {
            get => !_displayviaLabels;
        }

        public string TitleLabel
        {
            get
            {
                // There are three cases: the chooser question while DisplayviaLabels is true,
                // otherwise an email or mobile title chosen by DisplayEmailEntry alone.
                if (!_displayviaLabels)
                {
                    if (_displayEmailEntry)
                    {
                        return "Log In via Email";
                    }
                    else
                    {
                        return ("Log In via Mobile");
                    }
                }
                else
                {
                    return ("How would you like to Log In?");
                }
            }
        }

        public string EmailAddressValidationText
        {
            get
            {
                if (EmailAddress.IsNullOrEmpty())
                {
                    return string.Empty;
                }
                else if (IsNotValidEmailAddress)
                {
                    return "Invalid Email Address";
                }
                return string.Empty;
            }
        }

        public string PhoneNumberValidationText
        {
            get
            {
                // PhoneNumber always contains at least the "+" prefix, so this first branch does
                // not apply. The text depends only on IsNotValidPhoneNumber, which is itself false
                // for an empty line number.
                if (PhoneNumber.IsNullOrEmpty())
                {
                    return string.Empty;
                }
                else if (IsNotValidPhoneNumber)
                {
                    return "Invalid Phone Number";
                }
                return string.Empty;
            }
        }
    }
}

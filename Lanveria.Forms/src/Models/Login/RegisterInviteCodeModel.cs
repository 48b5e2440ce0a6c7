/*
 * Backs the registration step where the user chooses how an invite arrived, then enters the invite
 * code and the matching email or mobile number. IsValid checks the code first and then whichever
 * contact entry is active, using the same regex email check and MobileNumberValidation phone check
 * as the login screen. Each IsNotValid property stays false for empty input, so errors appear only
 * after typing, while the validation texts are fixed strings. Setters notify the computed
 * properties that read them.
 */
using System;
using System.Text.RegularExpressions;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Mobile.ViewModels;
using Xamarin.Forms;

namespace Lanveria.Forms.Models.Login
{
    public class RegisterInviteCodeModel : BaseModel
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
            }
        }

        /// <summary>
        /// Joins "+", the dialing code and the line number as read through LineNumber, so one
        /// leading zero is already removed: "44" and "0123456" give "+44123456".
        /// </summary>
        public string PhoneNumber => $"+{CountryCode}{LineNumber}";
        public bool IsNotValidEmailAddress
        {
            get
            {
                // Empty input is not flagged; non-empty input is flagged when the regex email
                // check fails.
                if (EmailAddress.IsNullOrEmpty() || EmailAddress.Length == 0)
                {
                    return false;
                }
                return !IsValidEmailAddress;
            }
        }
        public bool IsValidEmailAddress
        {
            get
            {
                if (!string.IsNullOrEmpty(EmailAddress) && new RegexValidationUtilities().IsValidEmail(EmailAddress))
                {
                    return true;
                }
                return false;
            }
        }
        public bool IsNotValidPhoneNumber
        {
            get
            {
                if (LineNumber.IsNullOrEmpty() || LineNumber.Length == 0)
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
                // Needs both parts and a line number longer than three characters before
                // validating. Exceptions from MobileNumberValidation are logged to the console and
                // count as invalid.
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
        private string _inviteCode;
        public string InviteCode
        {
            get => _inviteCode;
            // Changing the code re-notifies IsValid, because the whole form depends on the code
            // being valid first.
            set
            {
                _inviteCode = value;
                OnPropertyChanged(nameof(InviteCode));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(IsNotValidInviteCode));
            }
        }
        public bool IsNotValidInviteCode
        {
            get
            {
                if (InviteCode.IsNullOrEmpty() || InviteCode.Length == 0)
                {
                    return false;
                }
                return !IsValidInviteCode;
            }
        }

        public bool IsValidInviteCode
        {
            get
            {
                // Removes every character that is not an ASCII letter or digit and requires
                // exactly six to remain. "AB-12 3C" leaves "AB123C" and passes, while "ABC1234"
                // leaves seven and fails. This differs from the confirmation-code rule, which
                // counts only digits and accepts six or more.
                if (InviteCode.IsNotNullOrEmpty())
                {
                    if (Regex.Replace(InviteCode, "[^0-9A-Za-z]", "").Length == 6)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The three validation texts are constant and do not look at the input; the matching
        /// IsNotValid properties carry the actual checks.
        /// </summary>
        public string TokenCodeValidationText
        {
            get
            {
                return "Invalid Token Code";
            }
        }

        /// <summary>
        /// Selects email or phone entry; its setter refreshes the title and both background
        /// colours, which all read it.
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

        /// <summary>
        /// Changing the dialing code re-validates the phone, so IsValid and IsNotValidPhoneNumber
        /// are re-notified.
        /// </summary>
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
        private string _lineNumber;
        public string LineNumber
        {
            get
            {
                // Each read removes one leading zero and writes the result back without notifying,
                // so "0123" reads as "123".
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
            }
        }

        private bool _displayRegister;
        public bool DisplayRegister
        {
            get => _displayRegister;
            set
            {
                _displayRegister = value;
                OnPropertyChanged(nameof(DisplayRegister));
            }
        }

        public Color MobileBackgroundColor
        {
            get
            {
                // Both options share BackgroundColor while the chooser is up; after a choice, the
                // chosen option takes BackgroundLightColor from the application resources.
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
        private bool _displayInviteCodeEntry;
        public bool DisplayInviteCodeEntry
        {
            get => _displayInviteCodeEntry;
            set
            {
                _displayInviteCodeEntry = value;
                OnPropertyChanged(nameof(DisplayInviteCodeEntry));
            }
        }
        /// <summary>
        /// Starts true, so the screen opens on the question in TitleLabel rather than on an entry.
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
        public bool NotDisplayviaLabels
        {
            get => !_displayviaLabels;
        }

        /// <summary>
        /// Returns the chooser question while DisplayviaLabels is true, and after that an email or
        /// mobile title based on DisplayEmailEntry.
        /// </summary>
        public string TitleLabel
        {
            get
            {
                if (!_displayviaLabels)
                {
                    if (_displayEmailEntry)
                    {
                        return "Invite received via Email";
                    }
                    else
                    {
                        return ("Invite received via Mobile");
                    }
                }
                else
                {
                    return ("How did receive your invite?");
                }
            }
        }

        public string EmailAddressValidationText
        {
            get
            {
                return "Invalid Email Address";
            }
        }
        public string PhoneNumberValidationText
        {
            get
            {
                return "Invalid Phone Number";
            }
        }
        public bool IsValid
        {
            get
            {
                // The invite code is checked first. With a valid code, email mode needs a valid
                // email; otherwise the phone entry must be showing with a valid number, so with
                // neither mode set the form is invalid.
                if (!IsValidInviteCode)
                {
                    return false;
                }
                else
                {
                    if (DisplayEmailEntry)
                    {
                        return IsValidEmailAddress;
                    }
                    else
                    {
                        return DisplayPhoneNumberEntry && IsValidPhoneNumber;
                    }
                }
            }
        }

        public string NationalNumber
        {
            get
            {
                // IsNotValidPhoneNumber is also false for an empty line number, so
                // ExtractMobileNumber is called with the empty value too; any exception is logged
                // and yields an empty string. The value is computed on each read and raises no
                // notification of its own.
                if (!IsNotValidPhoneNumber)
                {
                    try
                    {
                        return MobileNumberValidation.ExtractMobileNumber(LineNumber);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error on phone number " + ex.Message);
                    }
                }
                return string.Empty;
            }
        }

    }
}

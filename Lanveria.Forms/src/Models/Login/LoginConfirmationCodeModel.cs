/*
 * Backs a confirmation-code step: the entered code must hold at least six digits, and the email
 * and phone values decide which contact entry is shown. The computed properties have no setters of
 * their own, so the setters for the contact values and the code also raise notifications for every
 * computed property that reads them. Without those notifications, bindings would keep stale
 * values.
 */
using System;
using System.Text.RegularExpressions;

namespace Lanveria.Forms.Models.Login
{
    public class LoginConfirmationCodeModel : BaseModel
    {
        private string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
                // Both display flags read the email field and the phone field, so a change to
                // either one must re-notify both.
                OnPropertyChanged(nameof(DisplayEmailEntry));
                OnPropertyChanged(nameof(DisplayPhoneNumberEntry));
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
                OnPropertyChanged(nameof(DisplayEmailEntry));
                OnPropertyChanged(nameof(DisplayPhoneNumberEntry));
            }
        }
        private string _inviteCode;
        public string InviteCode
        {
            get => _inviteCode;
            set
            {
                _inviteCode = value;
                OnPropertyChanged(nameof(InviteCode));
                OnPropertyChanged(nameof(IsNotValidInviteCode));
                OnPropertyChanged(nameof(TokenCodeValidationText));
                OnPropertyChanged(nameof(IsValid));
            }
        }
        /// <summary>
        /// Empty input is not flagged, so no error shows before anything is typed. Otherwise
        /// non-digits are removed and fewer than six remaining digits is invalid: "12-34 5" leaves
        /// "12345", five digits, so this returns true, while seven digits pass.
        /// </summary>
        public bool IsNotValidInviteCode
        {
            get
            {
                if (InviteCode.IsNotNullOrEmpty())
                {
                    if (Regex.Replace(InviteCode, "[^0-9]", "").Length < 6)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gives the error text only when a code is present and fails the digit check; an empty
        /// code yields an empty string, just as a valid code does.
        /// </summary>
        public string TokenCodeValidationText
        {
            get
            {
                if (InviteCode.IsNullOrEmpty())
                {
                    return string.Empty;
                }
                else if (IsNotValidInviteCode)
                {
                    return "Invalid Confirmation Code";
                }
                return string.Empty;
            }
        }
        private string _DidntGetTokenMessage;
        public string DidntGetTokenMessage
        {
            get => _DidntGetTokenMessage;
            set
            {
                _DidntGetTokenMessage = value;
                OnPropertyChanged(nameof(DidntGetTokenMessage));
            }
        }
        private string _PleaseCheckMessage;
        public string PleaseCheckMessage
        {
            get => _PleaseCheckMessage;
            set
            {
                _PleaseCheckMessage = value;
                OnPropertyChanged(nameof(PleaseCheckMessage));
            }
        }

        /// <summary>
        /// Unlike IsNotValidInviteCode, an empty code is not valid here, so the form stays blocked
        /// without an error message being shown.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (InviteCode.IsNullOrEmpty())
                {
                    return false;
                }
                else if (IsNotValidInviteCode)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Shows the email entry when nothing is set or when only email is set; any phone value
        /// hides it. When both are set, this and DisplayPhoneNumberEntry are both false.
        /// </summary>
        public bool DisplayEmailEntry
        {
            get
            {
                if (string.IsNullOrEmpty(_emailAddress) && string.IsNullOrEmpty(_phoneNumber))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(_phoneNumber))
                {
                    return false;
                }
                return true;
            }
        }
        public bool DisplayPhoneNumberEntry
        {
            get
            {
                if (string.IsNullOrEmpty(_emailAddress) && string.IsNullOrEmpty(_phoneNumber))
                {
                    return true;
                }
                if (!string.IsNullOrEmpty(_emailAddress))
                {
                    return false;
                }
                return true;
            }
        }
    }
}

/*
 * Bindable registration input for an email address, phone number and invite code. Setting any of
 * them raises a change for IsValid. Only the invite code decides IsValid: it is rejected when it
 * is non-empty but keeps fewer than six digits after every non-digit is stripped. An empty or null
 * code counts as valid.
 */
using System;
using System.Text.RegularExpressions;

namespace Lanveria.Forms.Models.Login
{
    public class RegisterMethodModel : BaseModel
    {
        #region Fields
        private string _emailAddress;
        private string _phoneNumber;
        private string _inviteCode;
        #endregion

        #region Properties

        public string LoginEmailAddress
        {
            get => _emailAddress;
            set
            {
                _emailAddress = value;
                OnPropertyChanged(nameof(LoginEmailAddress));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public string LoginPhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(nameof(LoginPhoneNumber));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsNotValidEmailAddress => false;

        public bool IsNotValidPhoneNumber => false;

        public string InviteCode
        {
            get => _inviteCode;
            set
            {
                _inviteCode = value;
                OnPropertyChanged(nameof(InviteCode));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsNotValidInviteCode
        {
            get
            {
                if (InviteCode.IsNotNullOrEmpty())
                {
                    // For example, ABC-12345 keeps 12345, which is five digits, so it is rejected.
                    // 12 34 56 keeps six digits and passes.
                    if (Regex.Replace(InviteCode, "[^0-9]", "").Length < 6)
                        return true;
                }

                return false;
            }
        }

        public bool IsValid
        {
            get
            {
                // Email and phone number take no part in this result.
                if (IsNotValidInviteCode)
                    return false;

                return true;
            }
        }

        #endregion
    }
}

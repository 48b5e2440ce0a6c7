/*
 * Backs the PIN pad used either to set a login PIN or to unlock with one, chosen by SetLoginPin.
 * The numpad edits PinCode, and Done acts only on exactly four digits. In set mode, both Done and
 * Back report the outcome on "setpinlogin". In entry mode, a wrong PIN clears the pad, and Back
 * either navigates or aborts the login depending on allowNavigation. Forgot drops stored
 * credentials and restarts at the login screen.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
    public class PinNumberViewModel : BaseViewModel
    {
        private const int PinLength = 4;

        private readonly SecurityManager _securityManager;
        private readonly UserTokenStore _userTokenStore;
        private readonly bool _allowNavigation;
        private string _pinCode = string.Empty;

        public PinNumberViewModel(bool setLoginPin, bool allowNavigation, SecurityManager securityManager, UserTokenStore userTokenStore)
        {
            SetLoginPin = setLoginPin;
            _allowNavigation = allowNavigation;
            _securityManager = securityManager;
            _userTokenStore = userTokenStore;
        }

        public bool SetLoginPin { get; }

        public string Title => SetLoginPin ? "Set your PIN" : "Enter your PIN";

        public bool FogotPasswordDisplay => !SetLoginPin;

        public string PinCode
        {
            get { return _pinCode; }
            set
            {
                // Mapping null to empty keeps Length and All safe in IsValid, ShowClearButtons and
                // the numpad commands.
                _pinCode = value ?? string.Empty;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(ShowClearButtons));
            }
        }

        /// <summary>
        /// Example: "0472" is valid, while "12a4" (a letter) and "123" (too short) are not.
        /// </summary>
        public bool IsValid => PinCode.Length == PinLength && PinCode.All(char.IsDigit);

        public bool ShowClearButtons => PinCode.Length > 0;

        private async Task Done()
        {
            if (!IsValid)
            {
                return;
            }

            IsBusy = true;

            try
            {
                if (SetLoginPin)
                {
                    var isSet = await _securityManager.SetAuthenticationMethodAsync(AuthenticationMethod.PinEntry, PinCode);
                    // The result is sent before navigating, so subscribers learn of failure as
                    // well as success.
                    MessagingCenter.Send(this, "setpinlogin", isSet);

                    if (isSet)
                    {
                        await GoBack();
                    }
                    else
                    {
                        await ShowMessage("Error", "Could not set the PIN, please try again.");
                    }
                }
                else if (!await _securityManager.ApplyPinLoginAsync(PinCode))
                {
                    // A failed unlock clears the pad before the alert, so the user starts from an
                    // empty entry.
                    PinCode = string.Empty;
                    await ShowMessage("Incorrect PIN", "The PIN you entered is not correct, please try again.");
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The finally block still clears IsBusy so the pad stays
                // usable.
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task Back()
        {
            if (SetLoginPin)
            {
                MessagingCenter.Send(this, "setpinlogin", false);
            }

            // Set mode may always leave. An entry screen without navigation aborts the PIN login
            // instead of popping.
            if (_allowNavigation || SetLoginPin)
            {
                await GoBack();
            }
            else
            {
                _securityManager.AbortPinLogin();
            }
        }

        private async Task Forgot()
        {
            if (!await ShowConfirmationAlertAsync("Forgot PIN", "You will need to log in again. Continue?"))
            {
                return;
            }

            // Credentials are deleted before logout begins, and only after the user confirms.
            _userTokenStore.DeleteCredentials();
            _securityManager.InitiateLogoutByUser();
            StartupNavigationService.NavigateToLoginHome();
        }

        #region Commands
        public ICommand DoneCommand => new AsyncCommand(_ => Done());
        public ICommand BackCommand => new AsyncCommand(_ => Back());
        public ICommand ForgotCommand => new AsyncCommand(_ => Forgot());
        public ICommand NumpadBackCommand => new Command(() =>
        {
            if (PinCode.Length > 0)
            {
                PinCode = PinCode.Substring(0, PinCode.Length - 1);
            }
        });
        public ICommand ClearCommand => new Command(() => { PinCode = string.Empty; });
        #endregion
    }
}

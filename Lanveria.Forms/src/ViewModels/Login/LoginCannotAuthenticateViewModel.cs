/*
 * Backs the screen shown when authentication cannot complete, with commands to retry, go back or
 * log out. A retry calls SecurityManager.Authenticate and shows a no-connection message only if
 * that call throws. A logout deletes the stored credentials, starts the user logout and returns to
 * the login home.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.Forms.UI.Login.Views;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoginCannotAuthenticateViewModel : BaseViewModel
    {
        private readonly SecurityManager _securityManager;
        private readonly UserTokenStore _userTokenStore;

        public LoginCannotAuthenticateViewModel(SecurityManager securityManager, UserTokenStore userTokenStore)
        {
            _securityManager = securityManager;
            _userTokenStore = userTokenStore;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// Only an exception counts as failure here. Any result Authenticate returns is not
        /// examined.
        /// </summary>
        private async Task Retry()
        {
            try
            {
                await _securityManager.Authenticate();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                await ShowMessage("No Connection", "Could not authenticate, please retry...");
            }
        }

        /// <summary>
        /// Stored credentials are deleted before the logout is initiated, and navigation to the
        /// login home comes last.
        /// </summary>
        private void Logout()
        {
            this._userTokenStore.DeleteCredentials();
            this._securityManager.InitiateLogoutByUser();
            StartupNavigationService.NavigateToLoginHome();
        }

        #region Commands
        public ICommand RetryCommand => new AsyncCommand(_ => { return Retry(); });
        /// <summary>
        /// The string parameter is ignored, and GoBackAsync is called without awaiting it.
        /// </summary>
        public ICommand BackCommand => new Command<string>((string nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });
        public ICommand LogoutCommand => new Command<string>((string nothing) =>
        {
            this.Logout();
        });
        #endregion
    }
}

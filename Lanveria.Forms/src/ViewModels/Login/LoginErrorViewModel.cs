/*
 * Backs a login error screen whose error text stays hidden until the user taps ShowErrorCommand
 * five times. It also offers back navigation and a logout that deletes stored credentials, starts
 * the user logout and returns to the login home. Setting ErrorText or IsErrorVisible raises
 * property change notifications so the view updates.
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
    public class LoginErrorViewModel : BaseViewModel
    {
        private readonly SecurityManager _securityManager;
        private readonly UserTokenStore _userTokenStore;

        /// <summary>
        /// Counts ShowError calls and is never reset within an instance.
        /// </summary>
        private int _taps;
        private string _errorText;
        private bool _isErrorVisible;

        /// <summary>
        /// Nothing in this class assigns this property, so its value has to be set from outside.
        /// </summary>
        public string ErrorText
        {
            get => _errorText;
            set
            {
                _errorText = value;
                OnPropertyChanged();
            }
        }

        public bool IsErrorVisible
        {
            get => _isErrorVisible;
            set
            {
                _isErrorVisible = value;
                OnPropertyChanged();
            }
        }

        public LoginErrorViewModel(SecurityManager securityManager, UserTokenStore userTokenStore)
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

        private void Exit()
        {
        }

        /// <summary>
        /// For example, taps one to four do nothing, the fifth sets IsErrorVisible to true, and
        /// later taps keep setting it to true.
        /// </summary>
        private void ShowError()
        {
            _taps++;

            if (_taps >= 5)
            {
                IsErrorVisible = true;
            }
        }

        /// <summary>
        /// Stored credentials are deleted first, then the logout is initiated, and navigation to
        /// the login home comes last.
        /// </summary>
        private void Logout()
        {
            this._userTokenStore.DeleteCredentials();
            this._securityManager.InitiateLogoutByUser();
            StartupNavigationService.NavigateToLoginHome();
        }
        #region Commands
        /// <summary>
        /// The string parameter is ignored, and GoBackAsync is called without awaiting it.
        /// </summary>
        public ICommand BackCommand => new Command<string>((string nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });

        public ICommand ExitCommand => new Command<string>((string nothing) =>
        {
            Exit();
        });

        public ICommand ShowErrorCommand => new Command<string>((string nothing) =>
        {
            ShowError();
        });
        public ICommand LogoutCommand => new Command<string>((string nothing) =>
        {
            this.Logout();
        });
        #endregion
    }
}

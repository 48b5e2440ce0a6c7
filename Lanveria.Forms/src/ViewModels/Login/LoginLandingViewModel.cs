/*
 * Backs the landing screen with login and register entry points and a help-text flag that follows
 * a shared timer. The constructor subscribes to TimerService.TimerPollEvent, and Dispose removes
 * that handler so the event no longer calls into a disposed view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoginLandingViewModel : BaseViewModel
    {
        private bool _switchHelpText;
        public bool SwitchHelpText
        {
            get { return _switchHelpText; }
            set { _switchHelpText = value; OnPropertyChanged("SwitchHelpText"); }
        }
        public LoginLandingViewModel()
        {
            TimerService.TimerPollEvent += TimerService_TimerPollEvent;
        }

        /// <summary>
        /// Called when [appearing].
        /// </summary>
        /// <returns>The appearing.</returns>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        /// <summary>
        /// Called when [disappearing].
        /// </summary>
        /// <returns></returns>
        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        private void TimerService_TimerPollEvent()
        {
            // Copies TimerService.AppPoll on each poll; the setter raises a SwitchHelpText change
            // so the bound view updates its text.
            SwitchHelpText = TimerService.AppPoll;
        }
        /// <summary>
        /// Gets the log in command.
        /// </summary>
        /// <value>The log in command.</value>
        public ICommand LoginCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.DisplayLoginHomePage();
        });

        /// <summary>
        /// Gets the register command.
        /// </summary>
        /// <value>The register command.</value>
        public ICommand RegisterCommand => new Command<string>((nothing) =>
        {
            var userTokenStore = Ioc.Get<UserTokenStore>();
            // A null or empty "CurrentUserInfo" entry sends the user to the invite-code page; any
            // other value opens ExistingUserView.
            var existingCurrentUser = userTokenStore.GetEntry("CurrentUserInfo");

            if (string.IsNullOrEmpty(existingCurrentUser))
            {
                StartupNavigationService.DisplayRegisterInviteCodePage();
            }
            else
            {
                StartupNavigationService.NavigateTo(new UI.Login.Views.ExistingUserView());
            }
        });

        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing, so the handler is removed
            // and base disposal runs only once.
            if (disposed) { return; }

            TimerService.TimerPollEvent -= TimerService_TimerPollEvent;

            base.Dispose(disposing);

            disposed = true;
        }
    }
}

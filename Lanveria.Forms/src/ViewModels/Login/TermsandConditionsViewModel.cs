/*
 * Backs the terms-and-conditions page with two commands. Accepting stores the agreement in the app
 * configuration and then moves on to the home page or a pending request, while exiting starts a
 * user logout and leaves through the startup navigation service.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Login
{
    public class TermsandConditionsViewModel : BaseViewModel
    {
        private readonly SecurityManager _securityManager;
        private readonly AppConfigRepository _appConfigRepository;

        public TermsandConditionsViewModel(SecurityManager securityManager,
            AppConfigRepository appConfigRepository)
        {
            _securityManager = securityManager;
            _appConfigRepository = appConfigRepository;
        }

        /// <summary>
        /// Logout is started before leaving, so the session is ended even though the user never
        /// accepted.
        /// </summary>
        private async Task Exit()
        {
            _securityManager.InitiateLogoutByUser();
            StartupNavigationService.Exit();
        }

        private async Task Accept()
        {
            try
            {
                // The agreement flag is saved before navigating. If either call throws, the error
                // is only logged and the user stays on this page.
                _appConfigRepository.SetHasAgreedTerms(true);
                App.NavigateHomeOrPendingRequest();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public ICommand AcceptCommand => new AsyncCommand(_ => Accept());
        public ICommand ExitCommand => new AsyncCommand(_ => Exit());
    }
}

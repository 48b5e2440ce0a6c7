/*
 * Backs a screen for a user profile already stored on the device, letting the user remove that
 * profile, go back, return to the login home or open help. Each action is exposed as an
 * AsyncCommand that wraps a private method. Removal asks for confirmation, then runs the
 * IClearDataService resolved from the DependencyService, then tells the user to fully close and
 * reopen the app.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.UI.Login.ViewModels
{
    public class ExistingUserViewModel : BaseViewModel
    {
        public string Title => "Different Profile";

        public ExistingUserViewModel()
        {
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        async Task RemoveProfile()
        {
            if (await ShowConfirmationAlertAsync("Remove Profile", "Are you sure you want to remove the existing user profile from this device?"))
            {
                // Data is cleared only after the user confirms, and the restart message appears
                // only once this clearing task has completed.
                await DependencyService.Get<IClearDataService>().Execute();
                await ShowMessage("Profile Removed", "To complete the process, please close and reopen Lanveria. Make sure to close the app completely so that it does not continue to run in the background.");
            }
        }

        Task Cancel()
        {
            StartupNavigationService.DisplayLoginHome();

            return Task.CompletedTask;
        }

        async Task NeedHelp()
        {
            StartupNavigationService.DisplayHelpPage();
        }

        /// <summary>
        /// Each getter builds a new AsyncCommand on every read, so a binding gets a fresh instance
        /// each time it fetches the property.
        /// </summary>
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
        public ICommand RemoveProfileCommand => new AsyncCommand(_ => RemoveProfile());
        public ICommand CancelCommand => new AsyncCommand(_ => Cancel());
        public ICommand NeedHelpCommand => new AsyncCommand(_ => NeedHelp());
    }
}

using System.Windows.Input;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class RegisterMethodViewModel : BaseViewModel
    {
        #region COMMANDS

        /// <summary>
        /// Gets the no invitation command.
        /// </summary>
        /// <value>The no invitation command.</value>
        public ICommand NoInvitationCommand => new AsyncCommand((nothing) =>
        {
            return ShowNotYetImplementedAlert();
        });


        /// <summary>
        /// Gets the go back command.
        /// </summary>
        /// <value>The go back command.</value>
        public ICommand GoBackCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });
        #endregion
    }
}

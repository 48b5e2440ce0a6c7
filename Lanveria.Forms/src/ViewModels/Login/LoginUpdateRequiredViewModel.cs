using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.LatestVersion;
using Lanveria.Forms.Services;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoginUpdateRequiredViewModel : BaseViewModel
    {
        #region Constructors
        public LoginUpdateRequiredViewModel()
        {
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

        private async void OpenAppStore()
        {
            await CrossLatestVersion.Current.OpenAppInStore();
        }
        #endregion

        #region COMMAND

        /// <summary>
        /// Gets the retry command.
        /// </summary>
        /// <value>The retry command.</value>
        public ICommand RetryCommand => new Command<string>((nothing) =>
        {
            OpenAppStore();
        });

        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });

        #endregion
    }
}

/*
 * View model for the logging-in screen that adds no state or commands; its lifecycle overrides
 * only forward to the base implementation.
 */
using System.Threading.Tasks;
using Lanveria.Forms.Services;
using Lanveria.Forms.UI.Login.Views;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoggingInViewModel :BaseViewModel
    {
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        
    }
}

/*
 * Xamarin.Forms page for entering a registration invite code, whose bindings resolve against a
 * RegisterInviteCodeViewModel that is created here, supplied by the caller, or replaced to start
 * over.
 */
using Lanveria.Forms.Controllers;
using Lanveria.Forms.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterInviteCodeView : ContentPage
    {
        public RegisterInviteCodeView()
        {
            InitializeComponent();
            BindingContext = new RegisterInviteCodeViewModel(); // Permet au code behind d'acceder au bindingcontext.
        }

        public RegisterInviteCodeView(RegisterInviteCodeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        /// <summary>
        /// Swapping in a fresh view model discards everything entered so far and rebinds every
        /// control to empty state.
        /// </summary>
        public void NewInvite()
        {
            // reset
            BindingContext = new RegisterInviteCodeViewModel();

        }
    }
}

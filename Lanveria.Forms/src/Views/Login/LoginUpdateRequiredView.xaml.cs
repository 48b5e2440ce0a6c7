/*
 * Loads the page's compiled XAML, then resolves its view model from the Ioc container and sets it
 * as the binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanveria.Forms.ViewModels.Login;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Forms.Views.Login {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginUpdateRequiredView : ContentPage {
        private LoginUpdateRequiredViewModel LoginUpdateRequiredViewModel;

        public LoginUpdateRequiredView() {
            InitializeComponent();

            LoginUpdateRequiredViewModel = Ioc.Get<LoginUpdateRequiredViewModel>();
            // XAML bindings created by InitializeComponent resolve against this view model once it
            // becomes the BindingContext.
            BindingContext = LoginUpdateRequiredViewModel;
        }
    }
}

/*
 * Code-behind for a compiled XAML page that builds its layout, gets its view model from the app's
 * Ninject container and makes it the page's binding context.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginCannotAuthenticateView : ContentPage
    {
        private LoginCannotAuthenticateViewModel LoginCannotAuthenticateViewModel;

        public LoginCannotAuthenticateView()
        {
            InitializeComponent();
            LoginCannotAuthenticateViewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<LoginCannotAuthenticateViewModel>();
            // The XAML elements exist by now, so the bindings declared in the XAML resolve against
            // this view model.
            this.BindingContext = LoginCannotAuthenticateViewModel;
        }
    }
}

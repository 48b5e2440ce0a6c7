/*
 * Code-behind for a compiled XAML login landing page that builds its controls and binds them to a
 * view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanveria.Forms.ViewModels.Login;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginLandingView : ContentPage
    {
        public LoginLandingView()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so none is shared.
            BindingContext = new LoginLandingViewModel();
        }
    }
}

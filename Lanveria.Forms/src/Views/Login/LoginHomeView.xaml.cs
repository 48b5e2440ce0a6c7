/*
 * Builds the compiled XAML login page and binds it to a new view model.
 */
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginHomeView : ContentPage
    {
        public LoginHomeView()
        {
            InitializeComponent();

            // Each page instance creates its own view model, so no state is shared between pages.
            BindingContext = new ViewModels.Login.LoginHomeViewModel();
        }
    }
}

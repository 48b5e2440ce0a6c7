/*
 * Builds the compiled XAML page and binds it to its own new view model when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.ViewModels.Login;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterMethodPage : ContentPage
    {
        public RegisterMethodPage()
        {
            InitializeComponent();
            // Each page instance creates a separate view model, so page instances share no state
            // through it.
            BindingContext = new RegisterMethodViewModel();
        }
    }
}

/*
 * A Xamarin.Forms page that loads its compiled XAML layout, then gets its view model from the
 * application's container and binds the page to it.
 */
namespace Lanveria.Forms.Views.Login
{
    using Lanveria.Forms.ViewModels.Login;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Application = Mobile.Mothership.Application;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginErrorView : ContentPage
    {
        public LoginErrorViewModel Model;

        public LoginErrorView()
        {
            InitializeComponent();

            Model = Application.Ioc.Get<LoginErrorViewModel>();
            // This runs after InitializeComponent, so the bindings declared in the XAML resolve
            // against this model.
            BindingContext = Model;
        }
    }
}

/*
 * Shows the upgrade login page, builds its XAML layout and binds it to a view model taken from the
 * app's dependency container.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Login;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{   
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradeView : ContentPage
    {    
        private UpgradeViewModel upgradeViewModel;

        public UpgradeView()
        {
            InitializeComponent();

            upgradeViewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<UpgradeViewModel>();

            // Controls declared in the XAML inherit this context, so their bindings resolve
            // against this view model.
            this.BindingContext = upgradeViewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}

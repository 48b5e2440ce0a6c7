/*
 * A page for creating a private group, which gets its view model from the application container
 * and routes the hardware back button through modal navigation.
 */
using Ninject;
using Lanveria.Forms.ViewModels.PrivateGroups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PrivateGroups {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivateGroupCreateView : ContentPage {
        public PrivateGroupCreateView() {
            this.InitializeComponent();

            this.BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<PrivateGroupCreateViewModel>();
        }

        protected override bool OnBackButtonPressed() {
            Services.NavigationService.NavigateModallyBackAsync(true);
            // Returning true marks the press as handled, so the platform's default back navigation
            // does not also run.
            return true;
        }
    }
}

/*
 * Builds the compiled XAML settings page, then resolves its SettingsViewModel from the
 * application's Ninject container and makes it the page's binding context.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ContentPage
    {
        private SettingsViewModel viewModel;
        public SettingsView()
        {
            InitializeComponent();

            viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<SettingsViewModel>();
            // Bindings declared in the page's XAML resolve against this container-supplied view
            // model.
            BindingContext = viewModel;
        }
    }
}

/*
 * Builds the invitation page from its compiled XAML and binds it to a view model resolved from the
 * application's Ninject container.
 */
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.ViewModels.Profile;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitationView : ContentPage
    {
        public InvitationView()
        {
            InitializeComponent();

            var viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<Forms.ViewModels.Profile.InvitationViewModel>();

            // Child elements created by InitializeComponent inherit this context, so their XAML
            // bindings resolve against the view model.
            this.BindingContext = viewModel;
        }
    }
}

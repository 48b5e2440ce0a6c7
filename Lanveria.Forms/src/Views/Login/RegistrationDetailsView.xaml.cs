/*
 * Login page whose XAML bindings start on a default registration details view model and can be
 * rebound to one built from an email or SMS registration.
 */
using Lanveria.Forms.ViewModels.Login;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationDetailsView : ContentPage
    {
        private RegistrationDetailsViewModel RegistrationDetailsViewModel;

        public RegistrationDetailsView()
        {
            InitializeComponent();

            RegistrationDetailsViewModel = new RegistrationDetailsViewModel();
            // Bindings use this instance until a registration method below replaces the binding
            // context.
            BindingContext = RegistrationDetailsViewModel;
        }

        public void NewEmailRegistrationDetailsPage(EmailRegistration emailRegistration)
        {
            // Rebinds the page to a new view model; the field keeps the constructor's instance.
            BindingContext = new RegistrationDetailsViewModel(emailRegistration);
        }

        public void NewSMSRegistrationDetailsPage(SmsRegistration smsRegistration)
        {
            // Same as the email variant, built from an SMS registration.
            BindingContext = new RegistrationDetailsViewModel(smsRegistration);
        }


    }
}

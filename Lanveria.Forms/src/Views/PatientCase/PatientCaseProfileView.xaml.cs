/*
 * Shows a patient case profile whose view model Ninject resolves with the thread model as a named
 * argument. While the profile is not editable, taps on the phone number and email open the dialer
 * or the mail composer. Back presses go to the view model's GoBack. Exceptions raised while
 * opening those device features are logged and not rethrown, so a device without a dialer or mail
 * support only writes an error.
 */
using Ninject.Parameters;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseProfileView : ContentPage
    {
        PatientCaseProfileViewModel viewModel;
        public PatientCaseProfileView(ThreadModel threadModel)
        {
            InitializeComponent();
            // The name "threadModel" must match the view model's constructor parameter name for
            // Ninject to supply it.
            viewModel = Ioc.Get<PatientCaseProfileViewModel>(new ConstructorArgument("threadModel", threadModel));
            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            viewModel.GoBack();
            return true;
        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // While IsEditable is true the tap does nothing.
            if (!viewModel.IsEditable)
            {

                try
                {
                    PhoneDialer.Open(viewModel.PatientCaseProfileModel.PhoneNumber);
                }
                catch (FeatureNotSupportedException ex)
                {
                    LogManager.Error("tap phone : " + ex.Message, ex);
                }
                catch (Exception ex)
                {
                    LogManager.Error("tap phone : " + ex.Message, ex);
                }

            }
        }

        private void TapGestureRecognizer_Tapped_Email(object sender, EventArgs e)
        {
            if (!viewModel.IsEditable)
            {
                try
                {
                    var email = viewModel.PatientCaseProfileModel.Email;
                    // Only a non-empty address opens the composer, with empty subject and body.
                    if (email.IsNotNullOrEmpty()){
                        Email.ComposeAsync("", "", email);
                    }

                }
                catch (FeatureNotSupportedException ex)
                {
                    LogManager.Error("tap email : " + ex.Message, ex);
                }
                catch (Exception ex)
                {
                    LogManager.Error("tap email : " + ex.Message, ex);
                }

            }
        }
    }


}

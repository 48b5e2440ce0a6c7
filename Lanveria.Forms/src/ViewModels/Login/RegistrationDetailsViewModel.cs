/*
 * Collects a new user's personal and contact details and submits them to the SecurityManager. The
 * constructor used decides the flow: the EmailRegistration one lets the mobile number be edited,
 * and the SmsRegistration one lets the email be edited. Both subscribe to MessagingCenter under
 * this instance's ToString() value, so a country-code picker can send back a dialing code, and
 * Dispose removes that subscription with the same key. NewUserRegisterCommand validates the form,
 * shows the busy state, and calls Submit, which copies the form fields onto the registration
 * object. It then turns the RegistrationResult into navigation or a message box.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class RegistrationDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// Appended to several error messages; the two leading line breaks put it in its own
        /// paragraph below the main text.
        /// </summary>
        private const string ContactSupportFooter = "\r\n\r\nFor assistance, contact us at support@helpdesk.example";
        /// <summary>
        /// Set only in the constructors, and its runtime type picks the branch taken in Submit; the
        /// parameterless constructor leaves it null.
        /// </summary>
        public readonly RegistrationModel Registration;

        private bool _canEditMobile;
        /// <summary>
        /// Raises a change notification so a bound mobile field can switch between editable and
        /// read-only; only the email-registration constructor sets it.
        /// </summary>
        public bool CanEditMobile
        {
            get { return _canEditMobile; }
            set
            {
                _canEditMobile = value;
                OnPropertyChanged("CanEditMobile");
            }
        }

        private bool _canEditEmail;
        /// <summary>
        /// Only the SMS-registration constructor sets this, so email stays read-only in the email
        /// flow.
        /// </summary>
        public bool CanEditEmail
        {
            get { return _canEditEmail; }
            set
            {
                _canEditEmail = value;
                OnPropertyChanged("CanEditEmail");
            }
        }


        /// <summary>
        /// The form model built from the registration passed in; the parameterless constructor
        /// never assigns it, so it stays null there.
        /// </summary>
        public RegistrationDetailsModel RegistrationDetails { get; set; }

        /// <summary>
        /// Leaves Registration and RegistrationDetails null and subscribes to no messages, so
        /// Dispose only has an unused subscription to remove.
        /// </summary>
        public RegistrationDetailsViewModel()
        {
            Registration = null;
        }

        public RegistrationDetailsViewModel(EmailRegistration emailRegistration)
        {

            // Registers the country-code handler, which writes to RegistrationDetails; Dispose
            // must later unsubscribe using the same ToString() key.
            SetupPageEvents();
            Registration = emailRegistration;
            RegistrationDetails = new RegistrationDetailsModel(emailRegistration);
            CanEditMobile = true;
        }

        public RegistrationDetailsViewModel(SmsRegistration smsRegistration)
        {
            SetupPageEvents();
            Registration = smsRegistration;
            RegistrationDetails = new RegistrationDetailsModel(smsRegistration);
            CanEditEmail = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        /// <summary>
        /// Copies the form onto whichever registration object this instance holds and returns the
        /// server's result; the form is not validated here, which CompleteSubmission does first.
        /// </summary>
        public async Task<RegistrationResult> Submit()
        {
            SecurityManager securityManager = Ioc.Get<SecurityManager>();
            if (Registration is EmailRegistration)
            {
                var registration = (EmailRegistration)Registration;
                registration.FirstName = RegistrationDetails.FirstNames;
                registration.LastName = RegistrationDetails.LastName;
                registration.JobTitle = RegistrationDetails.JobTitle;
                registration.RegistrationEmail = RegistrationDetails.EmailAddress;
                registration.Speciality = RegistrationDetails.Speciality;
                registration.Title = RegistrationDetails.SelectedTitle;
                registration.MobileNumberDialingCode = RegistrationDetails.CountryCode;
                registration.MobileNumberPhoneNumber = RegistrationDetails.NationalNumber;
                // The combined number is built from the dialing code and national number, and the
                // two parts are also stored separately.
                registration.MobileNumber = MobileNumberValidation.FormatMobile(RegistrationDetails.CountryCode, RegistrationDetails.NationalNumber);
                return await securityManager.Register(registration);
            }
            if (Registration is SmsRegistration)
            {
                var registration = (SmsRegistration)Registration;
                registration.FirstName = RegistrationDetails.FirstNames;
                registration.LastName = RegistrationDetails.LastName;
                registration.JobTitle = RegistrationDetails.JobTitle;
                registration.Speciality = RegistrationDetails.Speciality;
                registration.Title = RegistrationDetails.SelectedTitle;
                registration.RegistrationEmail = RegistrationDetails.EmailAddress;
                registration.MobileNumber = MobileNumberValidation.FormatMobile(RegistrationDetails.CountryCode, RegistrationDetails.NationalNumber);
                registration.MobileNumberDialingCode = RegistrationDetails.CountryCode;
                registration.MobileNumberPhoneNumber = RegistrationDetails.NationalNumber;
                // In the SMS flow the invite mobile fields are filled with the same dialing code
                // and national number the user entered.
                registration.InviteMobileNumberDialingCode = RegistrationDetails.CountryCode;
                registration.InviteMobileNumberPhoneNumber = RegistrationDetails.NationalNumber;
                return await securityManager.Register((SmsRegistration) Registration);
            }

            // Reached when Registration is neither type, which includes null, and is reported like
            // a connection failure.
            return RegistrationResult.FailedRegistrationConnection;
        }


        /// <summary>
        /// Returns at once on an invalid form. Otherwise it sets IsBusy on the main thread, awaits
        /// Submit, and maps the result. Results not listed in the switch only clear IsBusy.
        /// </summary>
        private async Task CompleteSubmission()
        {
            if(!RegistrationDetails.IsValid)
                return;

            // UI-bound state is changed through the main thread because this method can continue
            // on another thread after its awaits.
            Device.BeginInvokeOnMainThread(async () =>
            {
                IsBusy = true;
            });

            try
            {
                var result = await Submit();
                Device.BeginInvokeOnMainThread(async () => { IsBusy = false; });
                switch (result)
                {
                    // Registration went through but signing in did not, so the user is returned to
                    // the login home screen instead of shown an error.
                    case RegistrationResult.SucceededRegistrationFailedAuth:
                        StartupNavigationService.DisplayLoginHome();
                        break;
                    case RegistrationResult.FailedRegistrationExistingEmail:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await BaseViewModel.ShowMessage("Existing email",
                                "Someone is already using the email address you entered. If this is your email address, you may access the app using the login option." +
                                ContactSupportFooter);
                        });
                        break;
                    case RegistrationResult.FailedRegistrationExistingMobile:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await BaseViewModel.ShowMessage("Existing mobile number",
                                "Someone is already using the mobile number you entered. If this is your mobile number, you may access the app using the login option." +
                                ContactSupportFooter);
                        });
                        break;
                    case RegistrationResult.FailedRegistrationConnection:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await BaseViewModel.ShowMessage("Failed",
                                "Could not register, please try again later or contact us at support@helpdesk.example");
                        });
                        break;
                    case RegistrationResult.FailedRegistrationTokenInvalid:
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await BaseViewModel.ShowMessage("Invalid Code",
                                "Could not register with this invite code. Please request a new invite from your organization or contact us at support@helpdesk.example");
                        });
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await BaseViewModel.ShowMessage("Failed",
                        "Could not register, please try again later." + ContactSupportFooter);
                });
            }
            finally
            {
                // Runs on every path, so IsBusy is also cleared after an exception; on success it
                // has already been cleared.
                Device.BeginInvokeOnMainThread(async () => { IsBusy = false; });
            }
        }

        /// <summary>
        /// Passes this view model's ToString() value, the same string SetupPageEvents uses as the
        /// MessagingCenter message key.
        /// </summary>
        private async Task GoCountryCodes()
        {
            await StartupNavigationService.NavigateTo(new CountryCodeView(ToString()));
        }

        /// <summary>
        /// Expression-bodied, so a new command object is created each time the property is read.
        /// </summary>
        public ICommand NewUserRegisterCommand => new AsyncCommand(_ => CompleteSubmission());
        /// <summary>
        /// The string parameter is ignored, and GoBackAsync is not awaited.
        /// </summary>
        public ICommand BackCommand => new Command<string>((nothing) => { StartupNavigationService.GoBackAsync(); });
        public ICommand CountryCodeCommand => new AsyncCommand(_ => GoCountryCodes());
        private void SetupPageEvents()
        {
            // Listens for a CountryDialingCode sent by a CountryCodeViewModel under this
            // instance's key. A null payload is ignored; otherwise only the dialing code is copied
            // into the form.
            MessagingCenter.Subscribe<CountryCodeViewModel, CountryDialingCode>(this, ToString(), (sender, args) =>
            {
                if(args.IsNull())
                    return;

                RegistrationDetails.CountryCode = args.DialingCode;

            });
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing, and the unsubscribe runs only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                MessagingCenter.Unsubscribe<CountryCodeViewModel, CountryDialingCode>(this, ToString());
            }

            disposed = true;
        }
    }
}

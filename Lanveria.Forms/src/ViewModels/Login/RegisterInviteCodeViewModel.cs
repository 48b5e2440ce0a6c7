/*
 * Handles invite-code registration. The user picks phone or email and enters the contact details
 * and an invite code, then ValidateRegistration checks the code with SecurityManager before moving
 * to the registration-details page. VerifyCode normalises the code and uses
 * registerInviteCode.DisplayEmailEntry to choose the email or SMS check. ValidateRegistration maps
 * the returned ValidationResult either to navigation or to one of the alert texts declared at the
 * top. Display flags set by the via commands decide which entries the view shows, and a country
 * picked on CountryCodeView returns through a MessagingCenter subscription into
 * registerInviteCode.CountryCode.
 */
using System.Text.RegularExpressions;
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
    public class RegisterInviteCodeViewModel : BaseViewModel
    {
        #region VARIABLES
        private const string ContactSupportFooter = "\r\n\r\nFor assistance, contact us at support@helpdesk.example";
        public const string ValidateRegistrationTokenInvalidHeader = "Invalid Code";
        /// <summary>
        /// Shown when validation reports FailedValidationInvalidToken.
        /// </summary>
        public static readonly string ValidateRegistrationTokenInvalidMessage = "Could not register with this invite code. Please make sure you have entered the email address or mobile number that the code was sent to and check that the code is correct. Alternatively, request a new invitation from your organization. \r\n\r\nFor assistance, contact us at support@helpdesk.example";
        public const string ValidateRegistrationTokenExpiredHeader = "Expired Code";
        /// <summary>
        /// Shown for FailedValidationTokenExpired.
        /// </summary>
        public static readonly string ValidateRegistrationTokenExpiredMessage = "This invitation code has expired. Please request a new invite from your organization or contact us at support@helpdesk.example";
        public const string CouldNotConnectHeader = "Could not connect";
        /// <summary>
        /// Used for every ValidationResult other than success, expired token or invalid token.
        /// </summary>
        public const string CouldNotConnectMessage = "Please check connection and retry";

        public string TextColor { get; set; }

        /// <summary>
        /// Holds the entered details and the visibility flags read by both the view and VerifyCode.
        /// </summary>
        public RegisterInviteCodeModel registerInviteCode { get; set; }
        #endregion
        #region Constructor
        public RegisterInviteCodeViewModel()
        {
            // Subscribing before the model exists works because the handler touches
            // registerInviteCode only when a message arrives.
            SetupPageEvents();

            registerInviteCode = new RegisterInviteCodeModel();
            OnPropertyChanged("TextColor");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Goes to the help page.
        /// </summary>
        /// <returns>The just task.</returns>
        private async Task NeedHelp()
        {
            StartupNavigationService.DisplayHelpPage();
        }

        /// <summary>
        /// Public, and returns the raw result, so callers get the outcome without any alerts or
        /// navigation.
        /// </summary>
        public async Task<ValidateRegistrationTokenResult> VerifyCode()
        {
            var securityManager = Ioc.Get<SecurityManager>();
            // Keeps only ASCII letters and digits, then upper-cases, so "ab-12 cd" becomes
            // "AB12CD". A null InviteCode makes Regex.Replace throw ArgumentNullException.
            var replacement = Regex.Replace(registerInviteCode.InviteCode, "[^0-9A-Za-z]", "");
            replacement = replacement.ToUpper();

            // The email path sends EmailAddress; the SMS path sends CountryCode and
            // NationalNumber. Both send the normalised code.
            if (registerInviteCode.DisplayEmailEntry)
            {
                return await securityManager.ValidateEmailRegistrationToken(new EmailRegistration(registerInviteCode.EmailAddress, replacement));
            }

            return await securityManager.ValidateSmsRegistrationToken(new SmsRegistration(registerInviteCode.CountryCode, registerInviteCode.NationalNumber, replacement));
        }

        /// <summary>
        /// Does nothing when the model is not valid. Otherwise the busy indicator is set on the UI
        /// thread around the check.
        /// </summary>
        async Task ValidateRegistration()
        {
            if (registerInviteCode.IsValid)
            {
                Device.BeginInvokeOnMainThread(delegate
                {
                    IsBusy = true;
                });

                try
                {
                    // Any exception here, including one from VerifyCode, is caught below and only
                    // logged; the user sees no alert.
                    var verification = await VerifyCode();

                    Device.BeginInvokeOnMainThread(delegate
                    {
                        IsBusy = false;
                    });

                    if (verification.Result == ValidateRegistrationTokenResult.ValidationResult.SucceededValidation)
                    {
                        // The page is chosen by which field is non-null, with email checked first.
                        // If both EmailAddress and PhoneNumber are null, validation succeeds but
                        // nothing navigates.
                        if (registerInviteCode.EmailAddress != null)
                        {
                            // The registration passed on carries InviteCode upper-cased on this
                            // path and unchanged on the SMS path below; the character stripping
                            // done in VerifyCode is not repeated.
                            StartupNavigationService.DisplayRegistrationDetailsPage(new EmailRegistration(registerInviteCode.EmailAddress, registerInviteCode.InviteCode.ToUpper()),
                                null);
                        }
                        else if (registerInviteCode.PhoneNumber != null)
                        {
                            StartupNavigationService.DisplayRegistrationDetailsPage(null, new SmsRegistration(registerInviteCode.CountryCode, registerInviteCode.LineNumber,
                                registerInviteCode.InviteCode));
                        }
                    }
                    else
                    {
                        // Expired and invalid tokens get their own alerts; any other failed result
                        // falls through to the could-not-connect alert.
                        if (verification.Result == ValidateRegistrationTokenResult.ValidationResult.FailedValidationTokenExpired)
                        {
                            await ShowAlertAsync(ValidateRegistrationTokenExpiredHeader, ValidateRegistrationTokenExpiredMessage, "Ok");
                        } else if (verification.Result == ValidateRegistrationTokenResult.ValidationResult.FailedValidationInvalidToken)
                        {
                            await ShowAlertAsync(ValidateRegistrationTokenInvalidHeader, ValidateRegistrationTokenInvalidMessage, "Ok");
                        }
                        else
                        {
                            await ShowAlertAsync(CouldNotConnectHeader, CouldNotConnectMessage, "Ok");
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    LogManager.Error(message: ex.Message, ex: ex, objectId: "ValidateRegistration");
                }
                finally
                {
                    // Clears the busy indicator on every path, including after an exception.
                    Device.BeginInvokeOnMainThread(delegate
                    {
                        IsBusy = false;
                    });
                }
            }
        }

        /// <summary>
        /// Goes the country codes.
        /// </summary>
        /// <returns>The country codes.</returns>
        private async Task GoCountryCodes()
        {
            // Passes the same ToString() string that the MessagingCenter subscription in
            // SetupPageEvents listens on.
            await StartupNavigationService.NavigateTo(new CountryCodeView(this.ToString()));
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Called when view has appeared
        /// </summary>
        /// <returns>The appearing.</returns>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        /// <summary>
        /// Uninitialize - ViewModel settings when going "backwards" in the navigation stack
        /// </summary>
        /// <returns>The disappearing.</returns>
        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }
        #endregion

        #region COMMANDS

        /// <summary>
        /// Gets the need help command.
        /// </summary>
        /// <value>The need help command.</value>
        public ICommand NeedHelpCommand => new AsyncCommand((nothing) =>
        {
            return NeedHelp();
        });

        /// <summary>
        /// Gets the new user register command.
        /// </summary>
        /// <value>The new user register command.</value>
        public ICommand NewUserRegisterCommand => new AsyncCommand((nothing) =>
        {
            return ValidateRegistration();
        });

        /// <summary>
        /// Gets the no invite command.
        /// </summary>
        /// <value>The no invite command.</value>
        public ICommand NoInviteCommand => new Command<string>((nothing) =>
        {
            // Leaving without an invite just navigates back, the same as BackCommand.
            StartupNavigationService.GoBackAsync();
        });

        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });

        /// <summary>
        /// Gets the old user command.
        /// </summary>
        /// <value>The old user command.</value>
        public ICommand OldUserCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.DisplayLoginHomePage();
        });

        public ICommand ViaMobileCommand => new Command<string>((nothing) =>
        {
            // Hides the channel choice and reveals the phone, invite-code and register controls;
            // ViaEmailCommand does the same with the email entry.
            registerInviteCode.DisplayviaLabels = false;
            registerInviteCode.DisplayPhoneNumberEntry = true;
            registerInviteCode.DisplayEmailEntry = false;
            registerInviteCode.DisplayInviteCodeEntry = true;
            registerInviteCode.DisplayRegister = true;
        });

        public ICommand ViaEmailCommand => new Command<string>((nothing) =>
        {
            registerInviteCode.DisplayviaLabels = false;
            registerInviteCode.DisplayPhoneNumberEntry = false;
            registerInviteCode.DisplayEmailEntry = true;
            registerInviteCode.DisplayInviteCodeEntry = true;
            registerInviteCode.DisplayRegister = true;
        });

        public ICommand OnChangeCommand => new Command<string>((nothing) =>
        {
            // Swaps the phone and email entries. After ViaMobile (phone true, email false), one
            // call gives phone false and email true, and DisplayEmailEntry then steers VerifyCode
            // to the email check.
            registerInviteCode.DisplayPhoneNumberEntry = !registerInviteCode.DisplayPhoneNumberEntry;
            registerInviteCode.DisplayEmailEntry = !registerInviteCode.DisplayEmailEntry;
        });

        /// <summary>
        /// Gets the country code command.
        /// </summary>
        /// <value>The country code command.</value>
        public ICommand CountryCodeCommand => new AsyncCommand((nothing) =>
        {
            return GoCountryCodes();
        });

        #endregion

        #region Messaging Events

        private void SetupPageEvents()
        {
            MessagingCenter.Subscribe<CountryCodeViewModel, CountryDialingCode>(
                this, this.ToString(), (sender, args) =>
                {
                    // Ignores payloads that IsNull() reports as null, keeping the current country
                    // code.
                    if (args.IsNull()) { return; }

                    registerInviteCode.CountryCode = args.DialingCode;
                });
        }
        #endregion
    }
}

/*
 * Drives the login screen. The user picks phone or email and enters a value, then Login asks the
 * SecurityManager for a login token. It then either moves to the confirmation-code page or shows
 * an error matched to the failure reason. The via commands set display flags on loginHomeModel,
 * which the view binds to, and Login reads those same flags to choose which token request to send.
 * A country chosen on CountryCodeView comes back through a MessagingCenter subscription made in
 * the constructor and is written into loginHomeModel.CountryCode.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Sentry;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoginHomeViewModel : BaseViewModel
    {
        #region VARIABLES
        /// <summary>
        /// Holds both the user's input and the visibility flags. Login, the via commands and the
        /// country-code subscription all read or write this one instance.
        /// </summary>
        public LoginHomeModel loginHomeModel { get; set; }
        #endregion

        #region Constructors
        public LoginHomeViewModel()
        {
            // The subscription handler only dereferences loginHomeModel when a message arrives, so
            // subscribing before the model is created works unless a message is delivered during
            // construction.
            SetupPageEvents();

            loginHomeModel = new LoginHomeModel();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Shows the base class's not-yet-implemented alert; no previous-user flow runs here.
        /// </summary>
        private async Task PreviousUser()
        {
            await ShowNotYetImplementedAlert();
        }

        /// <summary>
        /// Goes to the help page.
        /// </summary>
        /// <returns>The just task.</returns>
        private async Task NeedHelp()
        {
            StartupNavigationService.DisplayHelpPage();
        }

        /// <summary>
        /// Does nothing when the model is not valid. It is async void, so callers cannot await it,
        /// and its exceptions are handled only by the catch below.
        /// </summary>
        async void Login()
        {
            if(loginHomeModel.IsValid)
            {
                var securityManager = Ioc.Get<SecurityManager>();

                GenerateLoginTokenResult result = null;

                // IsBusy is set through BeginInvokeOnMainThread so the busy indicator is updated
                // on the UI thread, whichever thread runs this code after an await.
                Device.BeginInvokeOnMainThread(delegate
                {
                    IsBusy = true;
                });

                try
                {
                    // Requests the login token.
                    if (loginHomeModel.DisplayEmailEntry) {
                        result = await securityManager.GenerateEmailToken(loginHomeModel.EmailAddress.Trim());
                    }
                    else {
                        result = await securityManager.GenerateSmsToken(loginHomeModel.PhoneNumber.Trim());
                    }

                    Device.BeginInvokeOnMainThread(delegate
                    {
                        IsBusy = false;
                    });

                    // Switches the page.
                    if (result?.IsSuccess == true)
                    {
                        // The whole model is passed on so the confirmation page has the address or
                        // number the code was sent to.
                        StartupNavigationService.DisplayLoginConfirmationCodePage(loginHomeModel);
                    }

                    // A null result matches neither this check nor the success check above, so no
                    // page change and no message follow.
                    if (result?.IsSuccess == false)
                    {
                        if (result != null)
                        {
                            switch (result.Reason)
                            {
                                case GenerateLoginTokenResult.FailureReason.AccessDenied:
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await ShowMessage("Account details incorrect",
                                            "Your login details are not recognized. Please confirm and retry or contact us at support@helpdesk.example");
                                    });
                                    break;
                                case GenerateLoginTokenResult.FailureReason.ThresholdExceeded:
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await ShowMessage("Account locked",
                                            "Too many login codes have been requested for this account. Please contact us at support@helpdesk.example");
                                    });
                                    break;
                                // Any failure reason other than AccessDenied or ThresholdExceeded
                                // lands here and gets the generic connection message.
                                default:
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await ShowMessage("Error",
                                            "Could not validate Code, please check your connection and try again. If the problem persists, please contact support@helpdesk.example");
                                    });
                                    break;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Exceptions are logged and sent to Sentry, but the user is shown no message.
                    LogManager.Error(message: ex.Message, ex: ex, objectId: "Login");
                    SentrySdk.CaptureException(ex);
                }
                finally
                {
                    // Runs on every path, including after an exception, so the busy indicator is
                    // always cleared.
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
            // Passes this view model's ToString() value, the same string used as the
            // MessagingCenter message in SetupPageEvents.
            await StartupNavigationService.NavigateTo(new CountryCodeView(this.ToString()));
        }

        #endregion

        #region COMMANDS
        /// <summary>
        /// Gets the login user command.
        /// </summary>
        /// <value>The login user command.</value>
        public ICommand LoginUserCommand => new Command<string>((nothing) =>
        {
            // The command parameter is ignored. Because these command properties use =>, every
            // read creates a new command object.
            Login();
        });

        /// <summary>
        /// Gets the new user command.
        /// </summary>
        /// <value>The new user command.</value>
        public ICommand NewUserCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.DisplayRegisterInviteCodePage();
        });

        /// <summary>
        /// Gets the previous user command.
        /// </summary>
        /// <value>The previous user command.</value>
        public ICommand PreviousUserCommand => new AsyncCommand((nothing) =>
        {
            return PreviousUser();
        });

        /// <summary>
        /// Gets the need help command.
        /// </summary>
        /// <value>The need help command.</value>
        public ICommand NeedHelpCommand => new AsyncCommand((nothing) =>
        {
            return NeedHelp();
        });

        /// <summary>
        /// Gets the back button command.
        /// </summary>
        /// <value>The back command.</value>
        public ICommand BackCommand => new Command<string>((nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });

        public ICommand ViaMobileCommand => new Command<string>((nothing) =>
        {
            // Hides the channel choice and shows only the phone entry and the login button;
            // ViaEmailCommand below does the same for email.
            loginHomeModel.DisplayviaLabels = false;
            loginHomeModel.DisplayPhoneNumberEntry = true;
            loginHomeModel.DisplayEmailEntry = false;
            loginHomeModel.DisplayLogin = true;
        });

        public ICommand ViaEmailCommand => new Command<string>((nothing) =>
        {
            loginHomeModel.DisplayviaLabels = false;
            loginHomeModel.DisplayPhoneNumberEntry = false;
            loginHomeModel.DisplayEmailEntry = true;
            loginHomeModel.DisplayLogin = true;
        });

        public ICommand OnChangeCommand => new Command<string>((nothing) =>
        {
            // Swaps the two entries. The flags stay opposite only if they were opposite before, as
            // after a via command: phone true and email false become phone false and email true.
            loginHomeModel.DisplayPhoneNumberEntry = !loginHomeModel.DisplayPhoneNumberEntry;
            loginHomeModel.DisplayEmailEntry = !loginHomeModel.DisplayEmailEntry;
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
                    // Skips payloads that IsNull() reports as null, keeping the previous country
                    // code.
                    if (args.IsNull()) { return; }

                    loginHomeModel.CountryCode = args.DialingCode;
                });
        }
        #endregion
    }
}

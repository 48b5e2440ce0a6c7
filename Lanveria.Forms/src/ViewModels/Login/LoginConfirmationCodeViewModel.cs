/*
 * Backs the confirmation-code screen, where the user enters a code sent by email or SMS. Whether
 * an email address is present picks the channel in three places: the constructor's wording,
 * submitting a code and requesting a new one. SubmitCode normalizes the entered code, validates it
 * through a SecurityManager taken from Ioc, and maps the result to a message or a navigation.
 * RequestCode asks for a new code and reports the outcome with a toast or a message. Both methods
 * set IsBusy while they work and clear it in finally.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.Services;
using Lanveria.Forms.UI.Login.Views;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Login
{
    public class LoginConfirmationCodeViewModel : BaseViewModel
    {
        public LoginConfirmationCodeModel loginConfirmationCodeModel { get; set; }


        /// <summary>
        /// A non-empty email always wins. If the email is null or empty, the SMS wording is used
        /// even when the phone number is also empty.
        /// </summary>
        public LoginConfirmationCodeViewModel(string emailaddress, string phonenumber)
        {
            loginConfirmationCodeModel = new LoginConfirmationCodeModel();

            loginConfirmationCodeModel.EmailAddress = emailaddress;
            loginConfirmationCodeModel.PhoneNumber = phonenumber;

            if (!String.IsNullOrEmpty(loginConfirmationCodeModel.EmailAddress))
            {
                loginConfirmationCodeModel.DidntGetTokenMessage = "Didn't get an email?";
                loginConfirmationCodeModel.PleaseCheckMessage = "Please check your email for the confirmation code";
            }
            else
            {
                loginConfirmationCodeModel.DidntGetTokenMessage = "Didn't get a sms?";
                loginConfirmationCodeModel.PleaseCheckMessage = "Please check your sms for the confirmation code";
            }
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        private async Task SubmitCode()
        {
            // Invalid model input returns silently and shows no message.
            if (!this.loginConfirmationCodeModel.IsValid)
            {
                return;
            }
            // SecurityManager is resolved from the container on each submit rather than passed in.
            var securityManager = Lanveria.Mobile.Mothership.Application.Ioc.Get<SecurityManager>();
            ValidateLoginTokenResult result = null;
            
            // Strips everything except ASCII letters and digits and then uppercases, so "ab-12 cd"
            // becomes "AB12CD".
            var inviteCode = Regex.Replace(this.loginConfirmationCodeModel.InviteCode, "[^0-9A-Za-z]", "");
            inviteCode = inviteCode.ToUpper();

            IsBusy = true;

            try
            {
                if (!String.IsNullOrEmpty(loginConfirmationCodeModel.EmailAddress))
                {
                    result = await securityManager.AuthenticateEmailToken(loginConfirmationCodeModel.EmailAddress,
                        inviteCode);
                }
                else
                {
                    result =
                        await securityManager.AuthenticateSmsToken(loginConfirmationCodeModel.PhoneNumber, inviteCode);
                }
                IsBusy = false;
                
                // Each failure result queues its message on the main thread and returns without
                // waiting for the dialog. TooManyAttempts is shown as an invalid code that needs a
                // new code to be requested.
                if (result.Result == ValidateLoginTokenResult.ValidationResult.RequiresUpdate)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMessage("App requires update","This app is out of date. Please update the app to continue."); 
                    });
                    return;
                }
                if (result.Result == ValidateLoginTokenResult.ValidationResult.FailedValidation)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMessage("Validation failed", "Please retry...");
                    });
                    return;
                }
                if (result.Result == ValidateLoginTokenResult.ValidationResult.TooManyAttempts)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMessage("Invalid Code", "Your code is invalid. Please request a new code...");
                    });
                    return;
                }
                if (result.Result == ValidateLoginTokenResult.ValidationResult.CouldNotConnect)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMessage("No Connection", "Could not authenticate, please retry...");
                    });
                    return;
                }
                // A different user leads to ExistingUserView, and this navigation is awaited.
                if (result.Result == ValidateLoginTokenResult.ValidationResult.DifferentUser)
                {
                    await StartupNavigationService.NavigateTo(new Lanveria.Forms.UI.Login.Views.ExistingUserView());
                }
            }
            catch (Exception e)
            {
                // Any exception from authentication is logged and shown with the same text as the
                // CouldNotConnect result.
                LogManager.Error(e.Message, e);
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await ShowMessage("No Connection", "Could not authenticate, please retry...");
                });
            }
            finally
            {
                // Runs on every exit path, including the early returns and the exception path, so
                // the busy state is always cleared.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns the raw generation result without catching, and picks email or SMS in the same
        /// way as SubmitCode.
        /// </summary>
        public async Task<GenerateLoginTokenResult> ResendCode()
        {
            var securityManager = Ioc.Get<SecurityManager>();
            GenerateLoginTokenResult result = null;
            if (!String.IsNullOrEmpty(loginConfirmationCodeModel.EmailAddress))
            {
                result = await securityManager.GenerateEmailToken(loginConfirmationCodeModel.EmailAddress);
            }
            else
            {
                result = await securityManager.GenerateSmsToken(loginConfirmationCodeModel.PhoneNumber);
            }
            return result;
        }

        private async Task RequestCode()
        {
            // IsBusy is set through the main thread here.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.IsBusy = true;
            });
            
            try
            {
                var result = await this.ResendCode();
                
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.IsBusy = false;
                });

                if (result.IsSuccess)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ShowToast("A new code has been sent");
                    });
                }
                else
                {
                    var reason = "Could not authenticate";
                    // Any reason other than AccessDenied and ThresholdExceeded keeps the default
                    // "Could not authenticate" text.
                    switch (result.Reason)
                    {
                        case GenerateLoginTokenResult.FailureReason.AccessDenied:
                            reason = "Account details incorrect";
                            break;
                        case GenerateLoginTokenResult.FailureReason.ThresholdExceeded:
                            reason = "Too many codes requested. Your account has been locked. Please contact Lanveria support at support@helpdesk.example";
                            break;
                    }
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMessage("Error", reason);
                    });
                }
            }
            catch (Exception e)
            {
                // An exception is only logged and no message is shown; the finally block still
                // clears the busy state.
                LogManager.Error(e.Message, e);
            }
            finally{
             Device.BeginInvokeOnMainThread(() =>
             {
                this.IsBusy = false;
            });
            }
        }


        #region Commands
        /// <summary>
        /// Bound to submitting the entered code.
        /// </summary>
        public ICommand NewUserRegisterCommand => new AsyncCommand(_ => { return SubmitCode(); });
        public ICommand BackCommand => new Command<string>((string nothing) =>
        {
            StartupNavigationService.GoBackAsync();
        });
        /// <summary>
        /// Requests a new code over the same channel that the constructor chose.
        /// </summary>
        public ICommand ResendConfirmationCodeCommand => new AsyncCommand(_ => { return RequestCode(); });

        #endregion

    }
}

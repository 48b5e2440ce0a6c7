/*
 * Declares the asynchronous contract for signing a user in and out. It covers requesting and
 * checking one-time login tokens by email address or phone number, and validating registration
 * tokens and submitting email or SMS registrations. It also covers choosing an authentication
 * method with an optional PIN, checking for and applying a stored login or JWT, and starting
 * foreground, background or server-refreshed authentication. Logout has three separate calls, one
 * per named cause. Because the interface extends SystemService, every implementation is also a
 * system service.
 */
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;

namespace Lanveria.Mobile.Mothership.Application
{
    public interface SecurityManager : SystemService
    {
        Task<GenerateLoginTokenResult> GenerateEmailToken(string emailAddress);

        Task<GenerateLoginTokenResult> GenerateSmsToken(string phoneNumber);

        Task<ValidateLoginTokenResult> AuthenticateEmailToken(string emailAddress, string token);

        Task<ValidateLoginTokenResult> AuthenticateSmsToken(string mobileNumber, string token);

        Task<ValidateLoginTokenResult> ConfirmAuthentication(string token);

        string GetRegistrationEndpoint();

        Task<RegistrationResult> Register(EmailRegistration emailRegistration);

        Task<RegistrationResult> Register(SmsRegistration smsRegistration);

        void InitiateLogoutByUser();

        void LogoutDueToReauthenticationFailure();

        void LogoutDueToDifferentUser();

        Task<ValidateRegistrationTokenResult> ValidateEmailRegistrationToken(EmailRegistration emailRegistration);

        Task<ValidateRegistrationTokenResult> ValidateSmsRegistrationToken(SmsRegistration smsRegistration);


        Task<AuthenticationMethod> GetAuthenticationMethodAsync();

        bool HasStoredJwt();

        bool HasStoredLogin();

        Task<bool> ApplyPinLoginAsync(string pin);

        Task<bool> ApplyStoredLoginAsync();

        Task<bool> SetAuthenticationMethodAsync(AuthenticationMethod method, string pin = null);

        void BeginPinLogin();

        void AbortPinLogin();

        void ResetCachedLogin();

        Task Authenticate();

        void BackgroundAuthenticate();

        void RefreshLoginFromServer();

        void ExpireLogin();
    }
}

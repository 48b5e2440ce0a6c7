/*
 * Outcomes of registration: four distinct failure causes, registered but not authenticated, or
 * fully registered and authenticated.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public enum RegistrationResult
    {
        FailedRegistrationConnection,
        FailedRegistrationTokenInvalid,
        FailedRegistrationExistingEmail,
        FailedRegistrationExistingMobile,
        SucceededRegistrationFailedAuth,
        RegisteredAndAuthenticated
    }
}

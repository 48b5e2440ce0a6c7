/*
 * Wraps the outcome of validating a registration token. It has a factory for each of the four
 * outcomes: connection failure, invalid token, expired token and success.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public class ValidateRegistrationTokenResult
    {
        public ValidateRegistrationTokenResult(ValidationResult result)
        {
            Result = result;
        }

        public ValidationResult Result { get; }

        public static ValidateRegistrationTokenResult ValidationConnectionFailure()
        {
            return new ValidateRegistrationTokenResult(ValidationResult.FailedValidationConnection);
        }

        public static ValidateRegistrationTokenResult ValidationFailedInvalidToken()
        {
            return new ValidateRegistrationTokenResult(ValidationResult.FailedValidationInvalidToken);
        }

        public static ValidateRegistrationTokenResult ValidationFailedExpiredToken()
        {
            return new ValidateRegistrationTokenResult(ValidationResult.FailedValidationTokenExpired);
        }

        public static ValidateRegistrationTokenResult ValidationSuccessResult()
        {
            return new ValidateRegistrationTokenResult(ValidationResult.SucceededValidation);
        }

        public enum ValidationResult
        {
            /// <summary>
            /// FailedValidationConnection is 0, so a default or unset value reads as a connection
            /// failure.
            /// </summary>
            FailedValidationConnection = 0,
            FailedValidationInvalidToken = 1,
            FailedValidationTokenExpired = 2,
            SucceededValidation = 3,
        }
    }
}

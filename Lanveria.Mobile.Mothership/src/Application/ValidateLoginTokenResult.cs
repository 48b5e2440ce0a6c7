/*
 * Wraps the outcome of validating a login token in an enum. There is one static factory per
 * outcome, so callers name the case rather than build it.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public class ValidateLoginTokenResult
    {
        public ValidateLoginTokenResult(ValidationResult result)
        {
            Result = result;
        }

        public ValidationResult Result { get; }

        public static ValidateLoginTokenResult AppRequiresUpdateResult()
        {
            return new ValidateLoginTokenResult(ValidationResult.RequiresUpdate);
        }

        public static ValidateLoginTokenResult ValidationConnectionFailure()
        {
            return new ValidateLoginTokenResult(ValidationResult.CouldNotConnect);
        }

        public static ValidateLoginTokenResult ValidationFailedResult()
        {
            return new ValidateLoginTokenResult(ValidationResult.FailedValidation);
        }

        public static ValidateLoginTokenResult ValidationFailedDifferentUser()
        {
            return new ValidateLoginTokenResult(ValidationResult.DifferentUser);
        }

        public static ValidateLoginTokenResult ValidationSuccessResult()
        {
            return new ValidateLoginTokenResult(ValidationResult.SucceededValidation);
        }

        public static ValidateLoginTokenResult TooManyAttempts()
        {
            return new ValidateLoginTokenResult(ValidationResult.TooManyAttempts);
        }

        /// <summary>
        /// The numbers are set explicitly, so reordering the members does not change stored or
        /// compared values.
        /// </summary>
        public enum ValidationResult
        {
            /// <summary>
            /// CouldNotConnect is 0, so an unset or default ValidationResult reads as a connection
            /// failure, not a success.
            /// </summary>
            CouldNotConnect = 0,
            FailedValidation = 1,
            SucceededValidation = 2,
            RequiresUpdate = 3,
            TooManyAttempts = 4,
            DifferentUser = 5,
        }
    }
}

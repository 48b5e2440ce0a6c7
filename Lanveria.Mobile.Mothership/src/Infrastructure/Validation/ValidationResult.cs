/*
 * Holds the outcome of a validation as one of two values.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Validation
{
    public class ValidationResult
    {
        public enum Results
        {
            Success,
            /// <summary>
            /// Valid is another name for Success, so the two compare equal.
            /// </summary>
            Valid = Success,
            Invalid
        }

        public ValidationResult(Results result)
        {
            Result = result;
        }

        public Results Result { get; }
    }
}

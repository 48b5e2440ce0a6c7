/*
 * Carries the outcome of generating a login token as a success flag plus a reason code; the
 * constructor does not check that the two agree.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public class GenerateLoginTokenResult
    {
        public GenerateLoginTokenResult(bool isSuccess, FailureReason reason)
        {
            IsSuccess = isSuccess;
            Reason = reason;
        }

        public bool IsSuccess { get; }

        public FailureReason Reason { get; }

        public enum FailureReason
        {
            Succeeded = 0,
            UnexpectedFailure = 1,
            AccessDenied = 2,
            ThresholdExceeded = 3,
        }
    }    
}

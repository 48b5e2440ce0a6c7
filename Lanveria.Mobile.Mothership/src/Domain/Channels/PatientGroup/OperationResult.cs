/*
 * Pairs a success or failure outcome with an optional reason text, which stays null unless the
 * constructor is given one.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class OperationResult
    {
        public OperationResult(ResultType result, string reason = null)
        {
            Result = result;
            Reason = reason;
        }

        public ResultType Result { get; }

        public string Reason { get; }

        public enum ResultType
        {
            Success,
            Failed
        }
    }
}

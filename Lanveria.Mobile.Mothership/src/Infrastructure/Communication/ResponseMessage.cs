/*
 * Declares response messages exposing SignatureReceived and SignatureDigest; user responses add
 * UserId, and server responses a settable channel name.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Communication
{
    public interface ResponseMessage
    {
        string SignatureReceived { get; }
        string SignatureDigest { get; }
    }

    public interface UserResponseMessage : ResponseMessage
    {
        string UserId { get; }
    }

    public interface ServerResponseMessage : ResponseMessage
    {
        string NameOfChannelReceivedOn { get; set; }
    }
}

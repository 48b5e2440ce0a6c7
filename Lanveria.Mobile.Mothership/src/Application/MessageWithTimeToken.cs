/*
 * Contract for objects that carry a settable numeric time token.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public interface MessageWithTimeToken
    {
        long TimeToken { get; set; }
    }
}

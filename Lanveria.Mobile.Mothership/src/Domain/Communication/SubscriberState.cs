/*
 * Subscriber states implicitly numbered 0 to 3; an unset value reads as Uninitialized.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum SubscriberState
    {
        Uninitialized, Disconnected, Connecting, Connected
    }
}

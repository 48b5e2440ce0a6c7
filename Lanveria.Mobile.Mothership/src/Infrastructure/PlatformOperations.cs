/*
 * Declares one platform operation, re-registering for notifications.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public interface PlatformOperations
    {
        void ReregisterNotifications();


    }
}

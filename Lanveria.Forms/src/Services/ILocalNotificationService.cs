/*
 * A single operation that clears local notifications.
 */
namespace Lanveria.Forms.Services
{
    public interface ILocalNotificationService
    {
        void ClearNotifications();
    }
}

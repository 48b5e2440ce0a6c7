/*
 * Clears notifications by passing the application context to LocalNotificationManager; any
 * exception is logged and swallowed, so callers never see it.
 */
using Android.App;
using Lanveria.Forms.Services;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Forms.Droid.Services
{
    public class LocalNotificationService : ILocalNotificationService
    {
        public void ClearNotifications()
        {
            try
            {
                var manager = new LocalNotificationManager();
                manager.ClearNotifications(Application.Context);
            }catch(System.Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
    }
}

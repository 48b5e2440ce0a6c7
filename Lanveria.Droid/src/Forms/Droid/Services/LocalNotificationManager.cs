/*
 * Each call builds a fresh notification and pending intent. Both the request code and the
 * notification id come from channelId.GetHashCode(), so a later message for the same channel id
 * replaces the earlier pending intent's extras and the earlier notification. Channels with
 * different ids sit side by side.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;

namespace Lanveria.Forms.Droid.Services
{
    /// <summary>
    /// Shows a push message as a notification, one per Lanveria channel (a newer message replaces the
    /// channel's notification). Tapping it starts the app with the channel id in the "cid" extra, or hands
    /// that to the running activity's OnNewIntent (single-top, clear-top).
    /// </summary>
    public class LocalNotificationManager
    {
        private const string NotificationChannelId = "lanveria_messages";
        private const string NotificationChannelName = "Messages";

        public void ShowLocalNotification(Context ctx, string heading, string message, string channelId, string sound, string action, int priority)
        {
            var notificationManager = NotificationManagerCompat.From(ctx);
            // Notification channels exist only from Android 8 (API 26). Creating the channel again
            // with the same id on each call does not add a second one.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                notificationManager.CreateNotificationChannel(
                    new NotificationChannel(NotificationChannelId, NotificationChannelName, NotificationImportance.High));
            }

            var intent = ctx.PackageManager.GetLaunchIntentForPackage(ctx.PackageName);
            intent.PutExtra("cid", channelId);
            intent.PutExtra("action", action);
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // UpdateCurrent rewrites the extras of an existing pending intent with the same
            // request code, so the tap carries the newest action. Immutable is required for apps
            // targeting Android 12 or later.
            var pendingIntent = PendingIntent.GetActivity(ctx, channelId.GetHashCode(), intent,
                PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            var builder = new NotificationCompat.Builder(ctx, NotificationChannelId)
                .SetSmallIcon(ctx.ApplicationInfo.Icon)
                .SetContentTitle(heading)
                .SetContentText(message)
                .SetStyle(new NotificationCompat.BigTextStyle().BigText(message))
                .SetPriority(priority)
                .SetAutoCancel(true)
                .SetContentIntent(pendingIntent);
            // Any non-empty sound value only turns on the default sound; the value itself is not
            // used.
            if (!string.IsNullOrEmpty(sound))
            {
                builder.SetDefaults(NotificationCompat.DefaultSound);
            }

            notificationManager.Notify(channelId.GetHashCode(), builder.Build());
        }

        public void ClearNotifications(Context ctx)
        {
            // Cancels every notification of the app, not just those of one channel.
            NotificationManagerCompat.From(ctx).CancelAll();
        }
    }
}

// Stand-in for Android's API: notifications (Android.App's channel, pending intent and notification; AndroidX's NotificationCompat builder).
using System;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3,
        High = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
        UpdateCurrent = 134217728,
    }

    /// <summary>Keeps the intent it starts.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Android.Content.Intent intent)
        {
            Intent = intent;
        }

        public Android.Content.Intent Intent { get; }

        public static PendingIntent GetActivity(Android.Content.Context context, int requestCode, Android.Content.Intent intent, PendingIntentFlags flags)
        {
            // The context, request code and flags are ignored, so calls that differ only in
            // request code are not told apart as they are on Android.
            return new PendingIntent(intent);
        }
    }

    /// <summary>A built notification: what the phone would show.</summary>
    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public bool AutoCancel { get; internal set; }
        public int Priority { get; internal set; }
        public bool DefaultSound { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }
}

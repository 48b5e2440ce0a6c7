// Stand-in for Android's API: the Android libraries the app names (AndroidX.Core, Firebase Iid and Messaging, Plugin.CurrentActivity, ShortcutBadger).
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace AndroidX.Core.App
{
    /// <summary>The phone's notification shade: the notifications shown (by id) and the channels made; each shown one is printed.</summary>
    public class NotificationManagerCompat : Java.Lang.Object
    {
        private static readonly Dictionary<int, Notification> _shown = new Dictionary<int, Notification>();
        private static readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        private NotificationManagerCompat()
        {
        }

        public static IReadOnlyDictionary<int, Notification> Shown
        {
            get { lock (_shown) { return new Dictionary<int, Notification>(_shown); } }
        }

        public static NotificationManagerCompat From(Context context)
        {
            return new NotificationManagerCompat();
        }

        /// <summary>
        /// Always true here. Android's answer depends on whether the user has turned off the app's
        /// notifications.
        /// </summary>
        public bool AreNotificationsEnabled()
        {
            return true;
        }

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_shown) { _channels[channel.Id] = channel; }
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_shown) { return _channels.TryGetValue(channelId, out var channel) ? channel : null; }
        }

        public void Notify(int id, Notification notification)
        {
            lock (_shown) { _shown[id] = notification; }
            Console.WriteLine($"[notification] {notification.Title}: {notification.Text}");
        }

        public void CancelAll()
        {
            lock (_shown) { _shown.Clear(); }
        }
    }

    public static class NotificationCompat
    {
        public const int DefaultSound = 1;

        public class BigTextStyle : Java.Lang.Object
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification;

            public Builder(Context context, string channelId)
            {
                _notification = new Notification { ChannelId = channelId };
            }

            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }
            public Builder SetContentText(string text) { _notification.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }
            public Builder SetPriority(int priority) { _notification.Priority = priority; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            /// <summary>
            /// Only the sound bit is kept. Other default flags, such as vibrate and lights, are
            /// dropped, unlike NotificationCompat, which applies each flag set.
            /// </summary>
            public Builder SetDefaults(int defaults) { _notification.DefaultSound = (defaults & DefaultSound) != 0; return this; }
            /// <summary>
            /// The big text replaces the content text here. NotificationCompat keeps both and shows
            /// the big text only when the notification is expanded.
            /// </summary>
            public Builder SetStyle(BigTextStyle style) { _notification.Text = style.Text ?? _notification.Text; return this; }

            public Notification Build() => _notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>Permissions are granted on the stand-in phone.</summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            return Permission.Granted;
        }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh()
        {
        }
    }

    /// <summary>The phone's push token: made once and kept in a file under $HOME.</summary>
    public class FirebaseInstanceId : Java.Lang.Object
    {
        private static FirebaseInstanceId _instance;
        private string _token;

        private FirebaseInstanceId()
        {
        }

        public static FirebaseInstanceId Instance => _instance ?? (_instance = new FirebaseInstanceId());

        public string Token
        {
            get
            {
                if (_token == null)
                {
                    var home = System.Environment.GetEnvironmentVariable("HOME") ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                    var path = Path.Combine(home, ".firebase-token");
                    if (File.Exists(path))
                    {
                        _token = File.ReadAllText(path).Trim();
                    }
                    else
                    {
                        _token = Guid.NewGuid().ToString("N");
                        Directory.CreateDirectory(home);
                        File.WriteAllText(path, _token);
                    }
                }
                return _token;
            }
        }

        /// <summary>
        /// Both arguments are ignored, and the same token as Token comes back, whereas Firebase
        /// issues a token for the given sender and scope.
        /// </summary>
        public string GetToken(string authorizedEntity, string scope)
        {
            return Token;
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        private static readonly CurrentActivityImplementation _current = new CurrentActivityImplementation();

        public static ICurrentActivity Current => _current;
    }

    /// <summary>Follows the activity that was last created or resumed, once Init is called.</summary>
    internal sealed class CurrentActivityImplementation : ICurrentActivity
    {
        private Application _application;
        private bool _following;

        public Activity Activity { get; set; }

        public Context AppContext => _application ?? Application.Context;

        public void Init(Application application)
        {
            _application = application;
            if (!_following)
            {
                _following = true;
                Activity.Shown += a => Activity = a;
            }
        }
    }
}

namespace XamarinShortcutBadger
{
    /// <summary>The launcher badge: the count is kept (and printed).</summary>
    public static class ShortcutBadger
    {
        public static int Count { get; private set; }

        /// <summary>
        /// Always true here. ShortcutBadger returns false when the launcher does not support
        /// badges.
        /// </summary>
        public static bool ApplyCount(Context context, int badgeCount)
        {
            Count = badgeCount;
            Console.WriteLine($"[badge] {badgeCount}");
            return true;
        }

        public static bool RemoveCount(Context context)
        {
            return ApplyCount(context, 0);
        }
    }
}

namespace Java.Util
{
    /// <summary>java.util.UUID.</summary>
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid _value;

        private UUID(Guid value)
        {
            _value = value;
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => _value.ToString();
    }
}

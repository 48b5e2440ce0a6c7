// Stand-in for Android's API: Android.Content (Context, Intent, ContentResolver over real files), Android.Content.PM, Android.Database.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.PM;
using Android.Database;
using Android.OS;
using Android.Views.InputMethods;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";
        public const string ConnectivityService = "connectivity";

        private static readonly List<Intent> _broadcasts = new List<Intent>();
        private static readonly List<Intent> _startedActivities = new List<Intent>();
        private ContentResolver _contentResolver;
        private readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();

        public Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Broadcasts sent by the app, in order.</summary>
        public static IReadOnlyList<Intent> Broadcasts
        {
            // Not part of Android's Context. Every intent passed to SendBroadcast lands here, and
            // the getter returns a snapshot copy.
            get { lock (_broadcasts) { return _broadcasts.ToArray(); } }
        }

        /// <summary>Activities the app asked to start, in order.</summary>
        public static IReadOnlyList<Intent> StartedActivities
        {
            get { lock (_startedActivities) { return _startedActivities.ToArray(); } }
        }

        public virtual Context ApplicationContext => Application.Context;

        /// <summary>
        /// A fixed package name, whatever the app is.
        /// </summary>
        public virtual string PackageName => "com.lanveria.droid";

        public virtual PackageManager PackageManager => new PackageManager();

        /// <summary>
        /// The icon resource id is fixed at 1, not taken from the app's manifest.
        /// </summary>
        public virtual ApplicationInfo ApplicationInfo => new ApplicationInfo { Icon = 1 };

        /// <summary>The app's preferences file of that name, under $HOME/shared_prefs.</summary>
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return new SharedPreferences(name);
        }

        public virtual ContentResolver ContentResolver => _contentResolver ?? (_contentResolver = new ContentResolver(this));

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            lock (_services)
            {
                if (!_services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case InputMethodService:
                            service = new InputMethodManager();
                            break;
                        case ActivityService:
                            service = new ActivityManager();
                            break;
                        case ConnectivityService:
                            service = new Android.Net.ConnectivityManager();
                            break;
                        default:
                            // NotificationService falls here and gives null in this stub, unlike
                            // Android, which returns a NotificationManager.
                            return null;
                    }
                    _services[name] = service;
                }
                return service;
            }
        }

        public virtual void SendBroadcast(Intent intent)
        {
            // The intent is only recorded. No receiver is ever called, unlike Android, which
            // delivers the broadcast.
            lock (_broadcasts)
            {
                _broadcasts.Add(intent);
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            // The intent is only recorded. No activity starts, unlike Android.
            lock (_startedActivities)
            {
                _startedActivities.Add(intent);
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 67108864,
        SingleTop = 536870912,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private readonly List<string> _categories = new List<string>();
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The context is ignored, and the component is kept as the given type rather than as a
        /// ComponentName.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }
        public string Type { get; set; }
        public Android.Net.Uri Data { get; set; }
        public Type Component { get; }
        public IList<string> Categories => _categories;
        public ActivityFlags Flags { get; set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddCategory(string category)
        {
            _categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value)
        {
            _extras[name] = value;
            return this;
        }

        public IParcelable GetParcelableExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value as IParcelable : null;
        }

        public IList<IParcelable> GetParcelableArrayListExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value as IList<IParcelable> : null;
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return _extras.TryGetValue(name, out var value) && value is bool b ? b : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return _extras.TryGetValue(name, out var value) ? value as string : null;
        }

        public bool HasExtra(string name) => _extras.ContainsKey(name);

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser._extras[ExtraIntent] = target;
            chooser._extras[ExtraTitle] = title;
            return chooser;
        }
    }

    /// <summary>Content of file:// URIs (and plain paths), read from the real files.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        private static readonly Dictionary<string, string> _mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".png", "image/png" },
            { ".gif", "image/gif" },
            { ".pdf", "application/pdf" },
            { ".mp4", "video/mp4" },
            { ".txt", "text/plain" },
        };

        public ContentResolver(Context context)
        {
        }

        internal static string FilePath(Android.Net.Uri uri) => uri.Path;

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return File.OpenRead(FilePath(uri));
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var info = new FileInfo(FilePath(uri));
            // Projection, selection and sort order are ignored. The cursor always has the two
            // columns _display_name and _size, with one row, or no row if the file is missing.
            return new FileCursor(info.Exists ? new object[] { info.Name, info.Length } : null);
        }

        public string GetType(Android.Net.Uri uri)
        {
            // Unknown extensions give application/octet-stream here, where Android returns null.
            return _mimeTypes.TryGetValue(System.IO.Path.GetExtension(FilePath(uri)), out var type) ? type : "application/octet-stream";
        }

        private sealed class FileCursor : Java.Lang.Object, ICursor
        {
            private static readonly string[] _columns = { "_display_name", "_size" };
            private readonly object[] _row;
            private bool _onRow;

            public FileCursor(object[] row)
            {
                _row = row;
            }

            public int Count => _row == null ? 0 : 1;
            public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
            public bool MoveToFirst() => _onRow = _row != null;
            /// <summary>
            /// Reading before MoveToFirst throws InvalidOperationException, where Android throws
            /// CursorIndexOutOfBoundsException.
            /// </summary>
            public string GetString(int columnIndex) => _onRow ? Convert.ToString(_row[columnIndex]) : throw new InvalidOperationException("CursorIndexOutOfBoundsException");
            public long GetLong(int columnIndex) => _onRow ? Convert.ToInt64(_row[columnIndex]) : throw new InvalidOperationException("CursorIndexOutOfBoundsException");
            public void Close() => _onRow = false;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        [Obsolete]
        public int VersionCode { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Any package name gives version 1.0.0. Android throws NameNotFoundException for a
            // package that isn't installed.
            return new PackageInfo { PackageName = packageName, VersionName = "1.0.0", VersionCode = 1 };
        }

        /// <summary>The intent that starts the app's launcher activity.</summary>
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            // The package name is ignored and the result is never null, unlike Android.
            return new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
        }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public int Icon { get; set; }
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        int GetColumnIndex(string columnName);
        bool MoveToFirst();
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    /// <summary>The names the phone's "add contact" screen takes.</summary>
    public static class ContactsContract
    {
        public static class Contacts
        {
            public const string ContentType = "vnd.android.cursor.dir/contact";
        }

        public static class Intents
        {
            public static class Insert
            {
                public const string Name = "name";
                public const string Phone = "phone";
                public const string Email = "email";
            }
        }
    }
}

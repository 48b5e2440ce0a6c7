// Stand-in for Android's API: Android.App (Application, Activity, Service, ActivityManager and the manifest attributes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public class Application : Context
    {
        private static Application _current;

        public Application()
        {
            _current = this;
        }

        public Application(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            _current = this;
        }

        /// <summary>The application context: the app's Application (one is made if the host made none).</summary>
        public static Context Context => _current ?? new Application();

        private static readonly List<IActivityLifecycleCallbacks> _lifecycleCallbacks = new List<IActivityLifecycleCallbacks>();

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityResumed(Activity activity);
            void OnActivityPaused(Activity activity);
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_lifecycleCallbacks) { _lifecycleCallbacks.Add(callback); }
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_lifecycleCallbacks) { _lifecycleCallbacks.Remove(callback); }
        }

        internal static IActivityLifecycleCallbacks[] LifecycleCallbacks
        {
            get { lock (_lifecycleCallbacks) { return _lifecycleCallbacks.ToArray(); } }
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Service : Context
    {
        public Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class Activity : Context
    {
        /// <summary>Files the next pickers (gallery, camera, file chooser) hand back; the phone stand-in fills it.</summary>
        public static readonly ConcurrentQueue<string> PickQueue = new ConcurrentQueue<string>();

        internal static event Action<Activity> Shown;

        private Window _window;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Intent Intent { get; set; }

        /// <summary>
        /// Null until Window has been read once, whereas on Android an activity always has a window
        /// to ask.
        /// </summary>
        public View CurrentFocus => _window?.DecorView.FindFocus();

        public Window Window => _window ?? (_window = new Window(this));

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Only sets IsFinishing in this stub, unlike Android, which also closes the activity and
        /// goes on to call OnPause and OnDestroy.
        /// </summary>
        public virtual void Finish()
        {
            IsFinishing = true;
        }

        /// <summary>
        /// Runs the action at once on the calling thread, unlike Android, which posts it to the UI
        /// thread when called from another thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            action();
        }

        /// <summary>
        /// Starts a picker: its answer comes back through OnActivityResult after this call returns,
        /// with the next file of PickQueue (Ok), or Canceled when none is queued.
        /// </summary>
        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            StartActivity(intent);
            Intent data = null;
            var result = Result.Canceled;
            if (PickQueue.TryDequeue(out var path))
            {
                data = new Intent().SetData(Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))));
                result = Result.Ok;
            }
            var context = SynchronizationContext.Current;
            if (context != null)
            {
                context.Post(_ => OnActivityResult(requestCode, result, data), null);
            }
            else
            {
                Task.Run(async () =>
                {
                    await Task.Delay(10);
                    OnActivityResult(requestCode, result, data);
                });
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
            Shown?.Invoke(this);
        }

        protected virtual void OnResume()
        {
            Shown?.Invoke(this);
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>The host's part of the life cycle (Android calls these on the activity).</summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformResume()
        {
            OnResume();
            foreach (var callback in Application.LifecycleCallbacks)
            {
                callback.OnActivityResumed(this);
            }
        }

        public void PerformPause()
        {
            OnPause();
            foreach (var callback in Application.LifecycleCallbacks)
            {
                callback.OnActivityPaused(this);
            }
        }

        public void PerformDestroy() => OnDestroy();

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class AlertDialog : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The context is ignored here, unlike Android, where the builder keeps it for the
            /// dialog it creates.
            /// </summary>
            public Builder(Context context)
            {
            }

            protected Builder(IntPtr javaReference, JniHandleOwnership transfer)
                : base(javaReference, transfer)
            {
            }
        }
    }

    /// <summary>Memory figures of this machine (/proc/meminfo).</summary>
    public class ActivityManager : Java.Lang.Object
    {
        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            long total = 0;
            long available = 0;
            foreach (var line in File.ReadAllLines("/proc/meminfo"))
            {
                var parts = line.Split(new[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length < 2)
                {
                    continue;
                }
                if (parts[0] == "MemTotal")
                {
                    total = long.Parse(parts[1]) * 1024;
                }
                else if (parts[0] == "MemAvailable")
                {
                    available = long.Parse(parts[1]) * 1024;
                }
            }
            outInfo.TotalMem = total;
            outInfo.AvailMem = available;
            // Threshold is a tenth of total memory here, unlike Android, where the system supplies
            // its own low-memory threshold.
            outInfo.Threshold = total / 10;
            outInfo.LowMemory = available < outInfo.Threshold;
        }

        public class MemoryInfo : Java.Lang.Object
        {
            public long AvailMem { get; set; }
            public long TotalMem { get; set; }
            public long Threshold { get; set; }
            public bool LowMemory { get; set; }
        }
    }
}

// Stand-in for Xamarin.Forms' Android platform: Forms.Init, FormsMaterial.Init and the platform services the Forms core needs.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using ABundle = Android.OS.Bundle;

namespace Xamarin.Forms
{
    public static class Forms
    {
        /// <summary>The activity Forms was started with.</summary>
        public static AContext Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(AContext activity, ABundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
            Device.Info = new Platform.Android.AndroidDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    public static class FormsMaterial
    {
        public static void Init(AContext context, ABundle bundle)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
            ElementType = handler;
            RendererType = target;
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals)
            : base(handler, target, supportedVisuals)
        {
            ElementType = handler;
            RendererType = target;
            Visuals = supportedVisuals;
        }

        internal Type ElementType { get; }

        internal Type RendererType { get; }

        internal Type[] Visuals { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The phone's screen: 1080 x 1920 pixels at density 2.</summary>
    public sealed class AndroidDeviceInfo : DeviceInfo
    {
        public const double Density = 2.0;

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(1080 / Density, 1920 / Density);

        public override double ScalingFactor => Density;
    }

    /// <summary>Device.Styles' system styles.</summary>
    public sealed class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(14);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        private static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>The main thread's synchronisation context: an await begun on the main thread goes on there, as an action posted later (never within the caller, as a looper's post).</summary>
    public sealed class MainThreadSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            ThreadPool.QueueUserWorkItem(_ => Device.BeginInvokeOnMainThread(() =>
            {
                var outer = Current;
                SetSynchronizationContext(this);
                try
                {
                    d(state);
                }
                finally
                {
                    SetSynchronizationContext(outer);
                }
            }));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }

    /// <summary>
    /// The platform services of the stand-in phone: the main thread is whichever thread calls, one at a time
    /// (actions run at once when no other thread runs main-thread work, else they wait their turn and the caller
    /// goes on; one posted while a posted action runs waits until that one is done, as the main looper runs its
    /// queue), timers run on System.Threading timers.
    /// </summary>
    public sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly object _timersLock = new object();
        private static readonly System.Collections.Generic.HashSet<Timer> _timers = new System.Collections.Generic.HashSet<Timer>();
        private static readonly object _mainThread = new object();
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> _posted = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        [ThreadStatic]
        private static bool _running;

        /// <summary>
        /// Always false in this stub; Xamarin.Forms on Android answers true on any thread other
        /// than the main looper's.
        /// </summary>
        public bool IsInvokeRequired => false;

        /// <summary>
        /// Fixed to Light here, whereas Xamarin.Forms reads the night mode from the device
        /// configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            _posted.Enqueue(action);
            if (_running)
            {
                return;
            }
            if (Monitor.TryEnter(_mainThread))
            {
                RunPosted();
            }
            else
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Monitor.Enter(_mainThread);
                    RunPosted();
                });
            }
        }

        /// <summary>Runs the posted actions in turn, on the thread that holds the main thread, and lets it go.</summary>
        private static void RunPosted()
        {
            _running = true;
            try
            {
                while (_posted.TryDequeue(out var action))
                {
                    action();
                }
            }
            finally
            {
                _running = false;
                Monitor.Exit(_mainThread);
            }
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                var builder = new StringBuilder();
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                var copy = new MemoryStream();
                await response.Content.CopyToAsync(copy).ConfigureAwait(false);
                copy.Position = 0;
                return copy;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // Only prints here; Xamarin.Forms on Android starts an activity to view the address.
            Console.WriteLine($"[open] {uri}");
        }

        public void QuitApplication()
        {
            Console.WriteLine("[quit]");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Fixed size here, capped by the constraints: an unbounded width gives 100 and a width
            // of 60 gives 60; Xamarin.Forms measures the native view instead.
            var width = double.IsInfinity(widthConstraint) ? 100 : Math.Min(100, widthConstraint);
            var height = double.IsInfinity(heightConstraint) ? 40 : Math.Min(40, heightConstraint);
            return new SizeRequest(new Size(width, height));
        }

        /// <summary>Calls the callback after each interval until it answers false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            // The callback runs on a thread-pool timer thread here, not on the main thread as in
            // Xamarin.Forms, and an exception it throws stops the timer.
            timer = new Timer(_ =>
            {
                bool again;
                try
                {
                    again = callback();
                }
                catch (Exception)
                {
                    again = false;
                }
                if (again)
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    lock (_timersLock)
                    {
                        _timers.Remove(timer);
                    }
                    timer.Dispose();
                }
            }, null, Timeout.Infinite, Timeout.Infinite);
            lock (_timersLock)
            {
                _timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        private sealed class AndroidTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer()
            {
                // Ticks every 16 ms on a thread-pool timer here, so SendSignals runs off the main
                // thread; Xamarin.Forms on Android ties ticks to the display's animation frames.
                _timer = new Timer(_ => SendSignals(), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>The application's store: the folder $HOME/.local/share/isolated.</summary>
        private sealed class FolderStorage : IIsolatedStorageFile
        {
            private static string Root
            {
                get
                {
                    var home = Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    var root = Path.Combine(home, ".local", "share", "isolated");
                    Directory.CreateDirectory(root);
                    return root;
                }
            }

            private static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.FromResult(true);
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                return Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                return Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
            }
        }
    }
}

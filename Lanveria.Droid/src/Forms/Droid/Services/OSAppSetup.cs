/*
 * Boots and tears down the Android side of the app around a Ninject-style container reached
 * through Ioc. Configure registers platform bindings once per start cycle, and Start then runs the
 * app and authenticates. When the SecurityContext reports the database unlocked, the handler opens
 * both SQLite databases, starts persistent services, tags Sentry and refreshes the push token. The
 * two database connections are cached in static fields shared by the container factories,
 * ClearDownDatabaseConnections and Stop. HasStarted gates the cycle: Start sets it, Stop clears
 * it, and a true changeofpid forces a fresh Configure.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Firebase.Iid;
using Ninject;
using Ninject.Parameters;
using Sentry;
using Lanveria.Forms.Droid;
using Lanveria.Mobile;
using Lanveria.Mobile.Droid.Infrastructure;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Mothership;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Channels;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Pubnub;
using Xamarin.Essentials;
using Xamarin.Forms;
using DeviceInfo = Xamarin.Essentials.DeviceInfo;

namespace Lanveria.Forms.Droid.Services
{
    public static class OSAppSetup
    {
        /// <summary>
        /// Cached connection to the main database file; GetDatabaseConnection only opens a new one
        /// while this is null, so it is reused until ClearDownDatabaseConnections nulls it.
        /// </summary>
        private static SqlLiteDatabaseConnection _databaseConnection;
        /// <summary>
        /// Cached connection to the second database file, managed the same way by
        /// GetDatabaseMessageRecipientConnection.
        /// </summary>
        private static SqlLiteDatabaseConnection _databaseMRConnection;

        /// <summary>
        /// Passed unchanged to every database open and rekey in this class.
        /// </summary>
        private static readonly string LICENSE_KEY =
            "YOUR_DATABASE_LICENSE_KEY";

        /// <summary>
        /// Set by Start and cleared by Stop; while true, Configure returns without rebuilding the
        /// container.
        /// </summary>
        public static bool HasStarted { get; private set; }
        /// <summary>
        /// Only set to true, by Configure when the main database file is missing; the unlock
        /// handler then skips the flag reports and the push-token check.
        /// </summary>
        public static bool IsFirstRun { get; private set; }
        /// <summary>
        /// Set together with FloKeyConverted after a database opened with an empty key is rekeyed
        /// to the supplied key.
        /// </summary>
        public static bool FloKey { get; private set; }
        public static bool FloKeyConverted { get; private set; }


        static OSAppSetup()
        {
            // Runs once, on the first use of the class, so file logging exists even before
            // Configure.
            LogManager.AddLogAppender(new TextFileAppender(), LogManager.Priority.Info);
        }

        public static void Configure(bool changeofpid)
        {
            try
            {
                // A true argument discards the current container and the started state, so the
                // code below always runs and rebuilds the bindings.
                if (changeofpid)
                {
                    HasStarted = false;
                    Ioc.ClearDown();
                }

                // Guards against a second configuration while the app is running, because
                // ConfigureContainer adds some bindings without checking for existing ones.
                if (HasStarted)
                {
                    return;
                }

                // This check must run before any connection is opened, because opening creates the
                // file; DatabaseIsInitialized applies the same test.
                if (!File.Exists(GetDbPath()))
                {
                    IsFirstRun = true;
                }

                LogManager.AddLogAppender(new TextFileAppender(), LogManager.Priority.Info);
                LogManager.AddLogAppender(new ConsoleLogAppender(), LogManager.Priority.Error);

                LogManager.Debug("App.Start ConfigureContainer");
                // Any exception here or above is logged and swallowed, so callers cannot tell
                // whether configuration succeeded.
                ConfigureContainer();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static void Start(App app)
        {
            try
            {
                // Set first, so a Configure call arriving during startup without changeofpid does
                // nothing.
                HasStarted = true;
                ProcessCrashes();
                app.Start();

                // The handlers are attached before Authenticate so the unlock and established
                // events that authentication raises reach them.
                var securityContext = Ioc.Get<SecurityContext>();
                securityContext.OnUnlockDatabase += SecurityContextOnOnUnlockDatabase;
                securityContext.OnEstablished += SecurityContextOnOnEstablished;

                LogManager.Debug("App.Start Authenticate");
                Authenticate();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static void ProcessCrashes()
        {
            try
            {
                // Crash files are looked up in the ApplicationData folder with the pattern
                // crash*.exp, and each one is expected to hold a single serialized Exception.
                var files = Directory.GetFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "crash*.exp");

                var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                foreach (var file in files)
                {
                    // Each file has its own try block, so one unreadable file does not stop the
                    // rest from being sent.
                    try
                    {
                        using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                        {
                            var ex = (Exception)bf.Deserialize(fs);
                            SentrySdk.CaptureException(ex);
                        }
                        // A file is deleted only after it was read and passed to Sentry; a file
                        // that fails stays on disk and is tried again on the next call.
                        File.Delete(file);
                    }
                    catch (Exception f)
                    {
                        LogManager.Error(f.Message, f);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static void ClearDownDatabaseConnections()
        {
            try
            {
                LogManager.Debug("In ClearDownDatabaseConnections() _databaseConnection");
                // The connection is released from the container before it is disposed, and the
                // field is then nulled so the next GetDatabaseConnection opens a fresh one.
                Ioc.ReleaseObject(_databaseConnection);
                _databaseConnection?.Dispose();
                _databaseConnection = null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            // The second connection has its own try block, so a failure while clearing the first
            // still lets this one be cleared.
            try
            {
                LogManager.Debug("In ClearDownDatabaseConnections() _databaseMRConnection");
                Ioc.ReleaseObject(_databaseMRConnection);
                _databaseMRConnection?.Dispose();
                _databaseMRConnection = null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static void Stop()
        {
            LogManager.Debug("In OSAppSetup.Stop() ClearDownDatabaseConnections");
            // Connections are cleared before persistent services are stopped, and HasStarted is
            // reset last so a later Configure rebuilds everything.
            ClearDownDatabaseConnections();

            LogManager.Debug("In OSAppSetup.Stop() Stopping Presistant Services");
            try
            {
                Ioc.StopPersistentServices();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            HasStarted = false;
        }

        private static void SecurityContextOnOnEstablished(SecurityContext securityContext)
        {
            // Stores the current DateTime ticks; the unlock handler records the same value.
            Ioc.Get<AppConfigRepository>().SetTimeLastAuthenticated(DateTime.Now.Ticks);
        }

        /// <summary>
        /// Returns the first run of digits on the first line of /proc/meminfo multiplied by 1024;
        /// for a first line "X: 2000 kB" the result is 2,048,000. Any failure returns 0.
        /// </summary>
        public static long GetAvailableMemory()
        {
            try
            {
                var reader = new Java.IO.RandomAccessFile("/proc/meminfo", "r");
                var load = reader.ReadLine();
                reader.Close();

                load = System.Text.RegularExpressions.Regex.Match(load, @"\d+").Value;

                return long.Parse(load) * 1024;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the free bytes that StatFs reports for the Personal folder, which also holds
        /// both database files, or 0 on any failure.
        /// </summary>
        public static long GetAvaliableRom()
        {
            try
            {
                var stat = new StatFs(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));
                return stat.AvailableBytes;
            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Event handler for the database unlock; because it is async void, all work is wrapped in
        /// try blocks so no exception escapes to the event source.
        /// </summary>
        private static async void SecurityContextOnOnUnlockDatabase(SecurityContext e)
        {
            try
            {
                LogManager.Debug("Starting all persistent services");
                try
                {
                    // Sentry scope setup has its own empty catch, so a failure here never blocks
                    // opening the database.
                    SentrySdk.ConfigureScope((s) =>
                    {
                        s.User.Id = e.UserId;
                        s.Contexts.Device.Architecture = DeviceInfo.Model;
                        s.Contexts.Device.Brand = s.Contexts.Device.Manufacturer = DeviceInfo.Manufacturer;
                        s.Contexts.App.BuildType = "release";
                        s.Contexts.App.Version = AppInfo.VersionString;
                        s.Contexts.App.Name = AppInfo.Name;
                        s.Contexts.Device.Model = DeviceInfo.Model;
                        s.Contexts.OperatingSystem.Name = "Droid";
                        s.Contexts.OperatingSystem.KernelVersion = "Droid";
                        s.Contexts.OperatingSystem.Version = DeviceInfo.Version.ToString();

                        s.SetTag("app", AppInfo.Name);
                        s.SetTag("device", DeviceInfo.Model);
                        s.SetTag("deviceName", DeviceInfo.Name);
                        s.SetTag("device", DeviceInfo.Model);
                        s.SetTag("manufacturer", DeviceInfo.Manufacturer);
                        s.SetTag("deviceName", DeviceInfo.Name);
                        s.SetTag("version", DeviceInfo.VersionString);
                        s.SetTag("platform", DeviceInfo.Platform.ToString());
                        s.SetTag("idiom", DeviceInfo.Idiom.ToString());
                        s.SetTag("deviceType", DeviceInfo.DeviceType.ToString());
                        s.SetTag("Culture", System.Globalization.CultureInfo.CurrentCulture.ToString());
                        s.SetTag("AvailableMemory", GetAvailableMemory().ToString());
                        s.SetTag("storagesize", GetAvaliableRom().ToString());
                        s.SetTag("build-enviroment", "Prod");
                        s.SetTag("build-type", "Release");
                        s.SetTag("appversion", AppInfo.VersionString);
                        
                    });

                }
                catch (Exception)
                {

                }

                // Resolves the main connection with no parameters, and the second one with the
                // "MR" parameter set to "true", which the IDatabaseConnection factory routes to
                // GetDatabaseMessageRecipientConnection.
                Ioc.Get<InitializeDatabase>().Execute(Ioc.Get<IDatabaseConnection>(), Ioc.Get<IDatabaseConnection>(new Parameter("MR", "true", false)));
                // The database is marked open only after initialization and before persistent
                // services start.
                Ioc.SetDBOpen();

                Ioc.StartPersistentServices();

                //For debug info
                Ioc.Kernel.Get<DebugManager>();
                // Resolving these types is what creates them; the returned instances are not kept
                // here.
                Ioc.Kernel.Get<LocalNotificationService>();
                
                Ioc.Get<AppConfigRepository>().SetTimeLastAuthenticated(DateTime.Now.Ticks);
                Ioc.Get<AppConfigRepository>().SetCanSupportLargeArrays(true);
                // On a first run, the flag reports and the push-token check below are both
                // skipped.
                if (!IsFirstRun)
                {
                    if (FloKey)
                    {
                        LogManager.Debug("User with Database using FloKey");
                        SentrySdk.CaptureMessage("User with Database using FloKey");
                    }

                    if (FloKeyConverted)
                    {
                        LogManager.Debug("User with Database using FloKey Converted");
                        SentrySdk.CaptureMessage("User with Database using FloKey Converted");
                    }

                    // The token work runs on a pool thread, and awaiting it means its exceptions
                    // reach the outer catch and are logged.
                    await Task.Run(async () =>
                    {
                        var lastToken = Ioc.Get<AppConfigRepository>().GetLastRegisteredDeviceToken();
                        var instanceToken = FirebaseInstanceId.Instance.GetToken("YOUR_FCM_SENDER_ID", "FCM");
                        // The stored token is compared with the "firebase-" prefixed value, so the
                        // stored value must carry the same prefix to match.
                        var deviceToken = $"firebase-{instanceToken}";
                        LogManager.Debug("Checking notification token");
                        if (!string.IsNullOrEmpty(lastToken))
                        {
                            if (deviceToken == lastToken)
                            {
                                // If the token is unchanged, it is registered again only when the
                                // last upload is more than a day old; an upload at 09:00 on one
                                // day gives 09:00 the next day, which is earlier than 10:00 that
                                // day, so it re-registers.
                                if (Ioc.Get<AppConfigRepository>().GetLastRegisteredDeviceTokenUpload()
                                        .AddDays(1) < DateTime.Now)
                                {
                                    LogManager.Debug("Push Notification Token greater than 1 day");
                                    await Ioc.Get<PushNotificationManager>()
                                        .RegisterSessionToken(lastToken, DeviceOsType.Android, true);
                                }
                            }
                            else
                            {
                                LogManager.Debug("Push Notification Token, Tokens do not match");
                                // A changed token is registered right away, whatever the age of
                                // the last upload.
                                await Ioc.Get<PushNotificationManager>().RegisterSessionToken(deviceToken,
                                    DeviceOsType.Android, true);
                            }
                        }
                        else
                        {
                            LogManager.Debug("Push Notification Token, No Token found");
                            await Ioc.Get<PushNotificationManager>()
                                .RegisterSessionToken(deviceToken, DeviceOsType.Android, true);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private static void ConfigureContainer()
        {
            try
            {
                // Most bindings are added only when none exists, so a binding registered earlier
                // for the same service takes precedence.
                if (Ioc.Kernel.GetBindings(typeof(PlatformPriorityOperation)).Any() == false)
                {
                    Ioc.Kernel.Bind<PlatformPriorityOperation>().To<PriorityOperationPlaceHolder>();
                }

                if (Ioc.Kernel.GetBindings(typeof(UserTokenStore)).Any() == false)
                {
                    Ioc.Kernel.Bind<UserTokenStore>().To<AndroidUserTokenStoreWithFailover>();
                }

                // Rebind always replaces any existing IDatabaseConnection binding; the factory
                // reads the optional "databaseKey" and "MR" parameters, and when "databaseKey" is
                // missing it uses SecurityContext.DatabaseKey.
                Ioc.Kernel.Rebind<IDatabaseConnection>().ToMethod(context =>
                {
                    var db = context.Parameters.FirstOrDefault(n => n.Name == "databaseKey")?.GetValue(context, context.Request.Target)
                        ?.ToString();
                    var mr = context.Parameters
                        .FirstOrDefault(n => n.Name == "MR")?.GetValue(context, context.Request.Target)?.ToString();
                    if (string.IsNullOrEmpty(db))
                    {

                        var securityContext = Ioc.Get<SecurityContext>();
                        // Only the exact string "true" selects the second database; any other
                        // value or no parameter gives the main one. Because both getters return a
                        // cached connection, the key only matters the first time after a clear.
                        if (mr == "true")
                        {
                            return GetDatabaseMessageRecipientConnection(securityContext.DatabaseKey);
                        }

                        return GetDatabaseConnection(securityContext.DatabaseKey);
                    }
                    else
                    {
                        if (mr == "true")
                        {
                            return GetDatabaseMessageRecipientConnection(db);
                        }

                        return GetDatabaseConnection(db);
                    }
                });

                // Conditional binding: ChannelMessageRecipientSqlRepository always receives the
                // second database connection, because Ninject prefers a matching conditional
                // binding over the unconditional one above.
                Ioc.Kernel.Bind<IDatabaseConnection>().ToMethod(context =>
                {
                    var db = context.Parameters.FirstOrDefault(n => n.Name == "databaseKey")?.GetValue(context, context.Request.Target)
                        ?.ToString();
                    if (string.IsNullOrEmpty(db))
                    {
                        return GetDatabaseMessageRecipientConnection(Ioc.Get<SecurityContext>().DatabaseKey);
                    }

                    return GetDatabaseMessageRecipientConnection(db);
                }).WhenInjectedInto(typeof(ChannelMessageRecipientSqlRepository));

                if (Ioc.Kernel.GetBindings(typeof(PlatformFileSystem)).Any() == false)
                {
                    Ioc.Kernel.Rebind<PlatformFileSystem>().To<AndroidFileSystem>();
                }

                if (Ioc.Kernel.GetBindings(typeof(PlatformTimerFactory)).Any() == false)
                {
                    Ioc.Kernel.Bind<PlatformTimerFactory>().To<AndroidTimerFactory>();
                }

                if (Ioc.Kernel.GetBindings(typeof(PlatformInfo)).Any() == false)
                {
                    Ioc.Kernel.Bind<PlatformInfo>().To<AndroidPlatformInfo>();
                }

                if (Ioc.Kernel.GetBindings(typeof(ChannelManager)).Any() == false)
                {
                    Ioc.Kernel.Bind<ChannelManager>().ToSelf().InSingletonScope();
                }

                if (Ioc.Kernel.GetBindings(typeof(ApiClient)).Any() == false)
                {
                    Ioc.Kernel.Bind<ApiClient>().To<RestClient>().InSingletonScope();
                }


                // Added without a prior check, so ChecklistManager gets its own singleton
                // RestClient, apart from the shared ApiClient singleton.
                Ioc.Kernel.Bind<ApiClient>().ToMethod(context => new RestClient()).WhenInjectedInto(typeof(ChecklistManager))
                    .InSingletonScope();

                if (Ioc.Kernel.GetBindings(typeof(CBCSymmetricCipher)).Any() == false)
                {
                    Ioc.Kernel.Bind<CBCSymmetricCipher>().To<PlatformCBCSymmetricCipher>();
                }

                if (Ioc.Kernel.GetBindings(typeof(ChannelSubscriberService)).Any() == false)
                {
                    // The subscriber service is a singleton and its "environment" constructor
                    // argument is fixed to "Android".
                    Ioc.Kernel.Bind<ChannelSubscriberService>().To<PubnubChannelSubscriberService>()
                        .InSingletonScope()
                        .WithConstructorArgument("environment", "Android");
                }

                if (Ioc.Kernel.GetBindings(typeof(InternetConnectionMonitor)).Any() == false)
                {
                    Ioc.Kernel.Bind<InternetConnectionMonitor>().To<PlatformInternetConnectionMonitor>()
                        .InSingletonScope();
                }

                if (Ioc.Kernel.GetBindings(typeof(UserInterfaceState)).Any() == false)
                {
                    Ioc.BindSingletonSystemService<UserInterfaceState, ApplicationManager>();
                }

                if (Ioc.Kernel.GetBindings(typeof(KeyDerivationProvider)).Any() == false)
                {
                    Ioc.Kernel.Bind<KeyDerivationProvider>().To<PlatformKeyDerivationProvider>();
                }

                if (Ioc.Kernel.GetBindings(typeof(PlatformOperations)).Any() == false)
                {
                    Ioc.Kernel.Bind<PlatformOperations>().To<AndroidPlatformOperations>();
                }

                if (Ioc.Kernel.GetBindings(typeof(ApplicationManager)).Any() == false)
                {
                    Ioc.BindSingletonSystemService<ApplicationManager>();
                }

                if (Ioc.Kernel.GetBindings(typeof(ApplicationStateManager)).Any() == false)
                {
                    Ioc.BindSingletonSystemService<ApplicationStateManager>();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public static void Authenticate()
        {
            try
            {
                // Its result arrives through the SecurityContext events wired in Start; failures
                // are only logged.
                Ioc.Get<SecurityManager>().Authenticate();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Returns the cached connection when one exists, whatever key is passed; otherwise it
        /// tries up to 10 times and returns null if all attempts fail.
        /// </summary>
        public static IDatabaseConnection GetDatabaseConnection(string databaseKey)
        {
            int tries = 10; // number of attempts
            string ogDatabaseKey = databaseKey;
            // With an invalid key, attempts alternate keys: the first failure leaves tries at 9
            // (odd) and retries the original key, and the second leaves 8 (even) and tries an
            // empty key. Further empty-key attempts come at 6, 4 and 2.
            while (_databaseConnection == null && tries > 0)
            {
                try
                {
                    if (_databaseConnection == null)
                    {
                        var oldkey = string.Empty;

                        _databaseConnection = SqlLiteDatabaseConnection.GetDatabaseConnection(GetDbPath(), LICENSE_KEY,
                            databaseKey, oldkey);
                    }


                    // convert DB for FloKey and rekey with correct key.
                    if (string.IsNullOrEmpty(databaseKey) && _databaseConnection != null && tries > 5)
                    {
                        // The rekeyed connection replaces the one opened with the empty key, so
                        // callers only ever get a connection under the original key.
                        _databaseConnection = SqlLiteDatabaseHelper.RekeyDatabase(GetDbPath(), LICENSE_KEY, ogDatabaseKey);
                        LogManager.Debug("User Flo DB converted");
                        FloKey = true;
                        FloKeyConverted = true;
                        LogManager.Debug("User with Database using FloKey");
                    }
                }
                catch (LanveriaDBInvalidKeyException e)
                {
                    tries--;
                    // Each failed attempt blocks the calling thread for a second, so ten failures
                    // take about ten seconds.
                    System.Threading.Thread.Sleep(1000);
                    LogManager.Error(e.Message, e);
                    if (tries % 2 == 0)
                    {
                        databaseKey = ""; //this will trigger that it tries to change key
                    }
                    else
                    {
                        databaseKey = ogDatabaseKey;
                    }
                }
                catch (Exception e)
                {
                    // Errors other than an invalid key use up an attempt but keep the current key.
                    tries--;
                    System.Threading.Thread.Sleep(1000);
                    LogManager.Error(e.Message, e);
                }
            }

            return _databaseConnection;
        }

        public static string GetDbPath()
        {
            // Both database files live in the Personal folder; on error this returns null after
            // logging it.
            try
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                    "lanveria.db");
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Same retry, key alternation and rekey rules as GetDatabaseConnection, applied to the
        /// second file and its cached field.
        /// </summary>
        public static IDatabaseConnection GetDatabaseMessageRecipientConnection(string databaseKey)
        {
            int tries = 10; // number of attempts
            string ogDatabaseKey = databaseKey;
            while (_databaseMRConnection == null && tries > 0)
            {
                try
                {
                    if (_databaseMRConnection == null)
                    {
                        var oldkey = string.Empty;

                        _databaseMRConnection = SqlLiteDatabaseConnection.GetDatabaseConnection(
                            GetDbMessageRecipientPath(), LICENSE_KEY, databaseKey, oldkey);
                    }

                    // convert DB for FloKey and rekey with correct key.
                    if (string.IsNullOrEmpty(databaseKey) && _databaseMRConnection != null && tries > 5)
                    {
                        _databaseMRConnection =
                            SqlLiteDatabaseHelper.RekeyDatabase(GetDbMessageRecipientPath(), LICENSE_KEY, ogDatabaseKey);
                        LogManager.Debug("User Flo DBMR converted");
                        FloKey = true;
                        FloKeyConverted = true;
                        LogManager.Debug("User with Database using FloKey");
                    }
                }
                catch (LanveriaDBInvalidKeyException e)
                {
                    tries--;
                    System.Threading.Thread.Sleep(1000);
                    LogManager.Error(e.Message, e);
                    if (tries % 2 == 0)
                    {
                        databaseKey = ""; //this will trigger that it tries to change key
                    }
                    else
                    {
                        databaseKey = ogDatabaseKey;
                    }
                }
                catch (Exception e)
                {
                    tries--;
                    // Here a non-key failure waits 100 ms, against a second in the invalid-key
                    // branch and in GetDatabaseConnection.
                    System.Threading.Thread.Sleep(100);
                    LogManager.Error(e.Message, e);
                }
            }

            return _databaseMRConnection;
        }

        /// <summary>
        /// On error this returns null after logging it, just as GetDbPath does.
        /// </summary>
        public static string GetDbMessageRecipientPath()
        {
            try
            {
                return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal),
                    "lanveriamr.db");
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public static bool DatabaseIsInitialized()
        {
            // True once the main database file exists, which is the condition Configure uses to
            // decide IsFirstRun.
            return File.Exists(GetDbPath());
        }

        public static void SetBadgeNumber(int unreadcount)
        {
            // Sets the launcher icon badge count through MainActivity.Instance, so the main
            // activity must already exist.
            XamarinShortcutBadger.ShortcutBadger.ApplyCount(MainActivity.Instance, unreadcount);

        }

        public static void Relaunch(Android.App.Activity launchView)
        {
            // The pending navigation request is only logged by type and left on App, so the new
            // activity can still act on it.
            LogManager.Debug(
                $"App relaunching with pending navigation request of type {(App.PendingNavigationRequest)?.GetType()}");
            var intent = new Android.Content.Intent(launchView, typeof(MainActivity));
            // The new MainActivity is started before the current activity is finished, so the
            // app's task stays alive during the relaunch.
            launchView.StartActivity(intent);
            launchView.Finish();
        }
    }
}

/*
 * Starts the server replacement on a free loopback port, points the core at it through
 * LANVERIA_SERVER, and sets HOME to a fresh temp folder so databases and files land there. Bind
 * rebinds services in the static Ioc kernel to platform or test implementations, including a
 * lazily opened SQLite connection per database file. PhoneOf tears the container down, rebinds on
 * the user's own database, waits for the previous subscribe loop to end, logs in, optionally
 * connects the subscriber, starts the channel managers and syncs every network. All state lives in
 * the static Ioc, so only one phone exists at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Lanveria.Mobile.Droid.Infrastructure;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Pubnub;
using Lanveria.Mobile.Mothership;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Server;
using Ninject;

namespace Lanveria.Tests
{
    /// <summary>
    /// The server replacement on a free loopback port, and the platform bindings that Lanveria.Droid's OSAppSetup
    /// gives the core on a phone, with plain test ones where Lanveria.Mobile.Mothership has none (SQLite under a temp HOME).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// Keeps credentials in a dictionary, and a missing key reads as null. Large entries share
        /// the same dictionary, so a large entry and a normal entry with the same key overwrite
        /// each other.
        /// </summary>
        public class MemoryTokenStore : UserTokenStore
        {
            private readonly Dictionary<string, string> _entries = new Dictionary<string, string>();
            public string GetPassword() => GetEntry("token");
            public string GetUsername() => GetEntry("user");
            public void DeleteCredentials() { DeleteEntry("user"); DeleteEntry("token"); }
            public void SaveToken(string userId, string token) { SaveEntry("user", userId); SaveEntry("token", token); }
            public void SaveEntry(string key, string value) => _entries[key] = value;
            public string GetEntry(string key) => _entries.TryGetValue(key, out var value) ? value : null;
            public void DeleteEntry(string key) => _entries.Remove(key);
            public void SaveLargeEntry(string key, string value) => SaveEntry(key, value);
            public string GetLargeEntry(string key) => GetEntry(key);
            public void DeleteLargeEntry(string key) => DeleteEntry(key);
            public bool HasLargeEntry(string key) => _entries.ContainsKey(key);
        }

        /// <summary>
        /// Hands out itself as the timer, and Start never calls the callback, so no periodic work
        /// runs. It also serves as PlatformInfo with fixed strings.
        /// </summary>
        public class NoTimerFactory : PlatformTimerFactory, PlatformTimer, PlatformInfo
        {
            public string GetPlatformType() => "Test";
            public string GetPlatformVersion() => "1";
            public string GetPlatformDetails() => "Test";
            public string GetPlatformDeviceInformation() => "Test";
            public string GetAppMetaInformation() => "Test";
            public PlatformTimer GetPlatformTimer() => this;
            public void Start(TimeSpan startDelay, TimeSpan interval, Action callback) { }
            public void Stop() { }
        }

        /// <summary>
        /// Always reports foreground; the change callback is stored but never invoked here.
        /// </summary>
        private class ForegroundState : UserInterfaceState
        {
            public bool IsInForeground => true;
            public Action<bool> OnIsInForegroundChanged { get; set; }
            public void Start() { }
            public void Stop() { }
        }

        private readonly string _home;
        /// <summary>
        /// Set only while the current phone listens; disconnected before each phone switch and on
        /// Dispose.
        /// </summary>
        private PubnubChannelSubscriberService _subscriber;

        public LanveriaServer Server { get; }

        public ServerFixture()
        {
            var home = _home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lanveria-" + Guid.NewGuid().ToString("N"))).FullName;
            // Set before any binding resolves, so every path derived from HOME falls under the
            // temp folder.
            Environment.SetEnvironmentVariable("HOME", home);
            // Binding to port 0 lets the OS choose a free port, which is read and released before
            // the server starts on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = LanveriaServer.Start($"http://127.0.0.1:{port}");
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", Server.Url);

            // An initial binding lets LoginAs work before any PhoneOf call.
            Bind("lanveria.db");
        }

        private void Bind(string databaseFile)
        {
            // Shared by all resolutions made through this Bind call, so the whole container uses
            // one connection per database file.
            IDatabaseConnection database = null;
            Ioc.Kernel.Rebind<UserTokenStore>().ToConstant(new MemoryTokenStore());
            Ioc.Kernel.Rebind<IDatabaseConnection>().ToMethod(c =>
            {
                if (database == null)
                {
                    // Opened on first resolution rather than at bind time, reading
                    // SecurityContext's DatabaseKey at that moment; the schema is initialized
                    // once, right after opening.
                    database = SqlLiteDatabaseConnection.GetDatabaseConnection(Path.Combine(_home, databaseFile), string.Empty, Ioc.Get<SecurityContext>().DatabaseKey, null);
                    new InitializeDatabase().Execute(database, database);
                }
                return database;
            });
            Ioc.Kernel.Rebind<PlatformTimerFactory>().To<NoTimerFactory>();
            Ioc.Kernel.Rebind<InternetConnectionMonitor>().To<CoreFixture.ConnectedMonitor>();
            Ioc.Kernel.Rebind<PlatformFileSystem>().ToConstant(new CoreFixture.FolderFileSystem(_home));
            // One RestClient per container.
            Ioc.Kernel.Rebind<ApiClient>().To<RestClient>().InSingletonScope();
            Ioc.Kernel.Rebind<PlatformPriorityOperation>().To<PriorityOperationPlaceHolder>();
            Ioc.Kernel.Rebind<PlatformInfo>().To<NoTimerFactory>();
            Ioc.Kernel.Rebind<UserInterfaceState>().To<ForegroundState>();
            // A singleton, so the instance PhoneOf connects is the one the core uses.
            Ioc.Kernel.Rebind<ChannelSubscriberService>().To<PubnubChannelSubscriberService>().InSingletonScope().WithConstructorArgument("environment", "Android");
            // Leaves any cipher binding that already exists.
            Ioc.BindSingletonIfNotExisting<CBCSymmetricCipher, DefaultCBCSymmetricCipher>();
        }

        /// <summary>Logs in by e-mail with the code the server sent, as the login screens do.</summary>
        public async Task<SecurityContext> LoginAs(string email)
        {
            // Clears the previous user and logs out first, so the login starts from a clean
            // context.
            CurrentUserInfo.ClearUserInfo();
            var security = Ioc.Get<SecurityManager>();
            security.InitiateLogoutByUser();
            await security.GenerateEmailToken(email);
            // The code is read from the server's record, keyed "mail:" plus the address.
            await security.AuthenticateEmailToken(email, Server.State.LoginCodes["mail:" + email].Code);
            return Ioc.Get<SecurityContext>();
        }

        /// <summary>
        /// The user's own phone: a fresh container on the user's own database, logged in, the channel services
        /// started and the care space synced as the initializing screen does; with listen, Lanveria.Mobile's subscriber polls.
        /// </summary>
        public async Task<SecurityContext> PhoneOf(string email, bool listen = false)
        {
            // Stops the previous phone's listening and services before the container is cleared.
            _subscriber?.Disconnect();
            Ioc.StopPersistentServices();
            Ioc.ClearDown();
            // Each user gets their own database file, so switching phones switches stored data.
            Bind(email + ".db");
            // Lanveria.Mobile runs one subscribe loop per process; the last phone's loop ends a moment after its Disconnect
            var loop = typeof(PubnubChannelSubscriberService).GetField("_subscriptionActive", BindingFlags.NonPublic | BindingFlags.Static);
            // Reads the subscriber's private static counter by reflection and waits for it to
            // reach zero before a new loop may start.
            CoreFixture.Until(() => (int)loop.GetValue(null), active => active == 0);
            // The publisher is started before login and before any manager sends.
            Ioc.Get<ChannelPublisherService>().Start();
            var context = await LoginAs(email);
            _subscriber = null;
            if (listen)
            {
                // Cast to the concrete type to reach State and Connect.
                _subscriber = (PubnubChannelSubscriberService)Ioc.Get<ChannelSubscriberService>();
                // Every polled message goes to the core's receiver.
                _subscriber.OnMessageReceived = Ioc.Get<ChannelMessageReceiver>().ReceiveMessage;
                _subscriber.Connect();
                // what is published before the first poll's time token is not delivered
                CoreFixture.Until(() => _subscriber.State, s => s == SubscriberState.Connected);
            }
            Ioc.Get<ChannelManager>().Start();
            Ioc.Get<PrivateMessageChannelManager>().Start();
            Ioc.Get<PrivateGroupChannelManager>().Start();
            Ioc.Get<PatientGroupChannelManager>().Start();
            Ioc.Get<ServerChannelManager>().InitializeServerChannels();
            // Waits until the private user channel of the first network has been stored.
            CoreFixture.Until(() => Ioc.Get<PrivateUserChannelRepository>().GetByNetwork(context.Networks[0].NetworkId), c => c != null);
            // Syncs each network in the order the initializing screen does, ignoring progress
            // callbacks.
            foreach (var network in Ioc.Get<NetworkRepository>().GetAll())
            {
                await Ioc.Get<NetworkUserManager>().RetrieveUsersOnNetwork(network, _ => { });
                await Ioc.Get<PublicGroupChannelManager>().InitializeGroupsForNetwork(network, _ => { });
                await Ioc.Get<PrivateGroupChannelManager>().FetchAllGroupsFromServer(network, _ => { });
                await Ioc.Get<PrivateMessageChannelManager>().InitializeChannels(network, _ => { });
                await Ioc.Get<PatientGroupChannelManager>().FetchAllGroupsFromServer(network, _ => { });
                await Ioc.Get<PinnedMediaManager>().FetchAllGroupsFromServer(network, _ => { });
            }
            return context;
        }

        public void Dispose()
        {
            _subscriber?.Disconnect();
            Ioc.StopPersistentServices();
            Ioc.ClearDown();
            // Tears down the current phone before disposing the server, then clears the variable
            // that pointed the core at it.
            Server.Dispose();
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", null);
        }
    }
}

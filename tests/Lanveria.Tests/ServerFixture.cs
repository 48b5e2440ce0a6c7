using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Server;
using Ninject;

namespace Lanveria.Tests
{
    /// <summary>
    /// The server replacement on a free loopback port, and the platform bindings that 003's OSAppSetup
    /// gives the core on a phone, with plain test ones where 004 has none (SQLite under a temp HOME).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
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

        private class NoTimerFactory : PlatformTimerFactory, PlatformTimer
        {
            public PlatformTimer GetPlatformTimer() => this;
            public void Start(TimeSpan startDelay, TimeSpan interval, Action callback) { }
            public void Stop() { }
        }

        public LanveriaServer Server { get; }

        public ServerFixture()
        {
            var home = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lanveria-" + Guid.NewGuid().ToString("N"))).FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = LanveriaServer.Start($"http://127.0.0.1:{port}");
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", Server.Url);

            IDatabaseConnection database = null;
            Ioc.Kernel.Rebind<UserTokenStore>().ToConstant(new MemoryTokenStore());
            Ioc.Kernel.Rebind<IDatabaseConnection>().ToMethod(c => database ??= SqlLiteDatabaseConnection.GetDatabaseConnection(Path.Combine(home, "lanveria.db"), string.Empty, Ioc.Get<SecurityContext>().DatabaseKey, null));
            Ioc.Kernel.Rebind<PlatformTimerFactory>().To<NoTimerFactory>();
            Ioc.Kernel.Rebind<ApiClient>().To<RestClient>().InSingletonScope();
            Ioc.BindSingletonIfNotExisting<CBCSymmetricCipher, DefaultCBCSymmetricCipher>();
        }

        /// <summary>Logs in by e-mail with the code the server sent, as the login screens do.</summary>
        public async Task<SecurityContext> LoginAs(string email)
        {
            CurrentUserInfo.ClearUserInfo();
            var security = Ioc.Get<SecurityManager>();
            security.InitiateLogoutByUser();
            await security.GenerateEmailToken(email);
            await security.AuthenticateEmailToken(email, Server.State.LoginCodes["mail:" + email].Code);
            return Ioc.Get<SecurityContext>();
        }

        public void Dispose()
        {
            Ioc.StopPersistentServices();
            Ioc.ClearDown();
            Server.Dispose();
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", null);
        }
    }
}

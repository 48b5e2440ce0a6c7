/*
 * Builds the app's container around two SQLite files in a unique temp folder, and swaps the
 * platform bindings for test classes: a folder file system, a monitor fixed at connected, and a
 * fake API client whose replies tests set through Reply. The constructor resets the global
 * container first, then creates the databases and signs in "me" on network "net1". Tests then
 * resolve or start services through Get and Start, which use the global Ioc.Kernel, so later
 * rebinds in a test are seen. Because event handlers run on other threads, results are awaited by
 * polling with Until. Dispose resets the container again and removes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Channels;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Ninject;

namespace Lanveria.Tests
{
    /// <summary>
    /// Lanveria.Mobile.Mothership's container on a temp SQLite file, with the platform bindings that the app's OS setup makes
    /// replaced by plain test ones; one signed-in user ("me") on one network ("net1").
    /// </summary>
    public sealed class CoreFixture : IDisposable
    {
        /// <summary>
        /// The tests' JSON messages use these same values ("net1", "me"), so the two must stay in
        /// step.
        /// </summary>
        public const string NetworkId = "net1";
        public const string UserId = "me";

        /// <summary>
        /// The "N" format is 32 hex digits without dashes, so every fixture gets its own folder and
        /// database files.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "lanveria" + Guid.NewGuid().ToString("N"));
        private readonly SqlLiteDatabaseConnection _db;
        private readonly SqlLiteDatabaseConnection _dbRecipients;

        public TestApiClient Api { get; } = new TestApiClient();

        public CoreFixture()
        {
            Directory.CreateDirectory(_folder);
            // Resetting the global container first keeps bindings and services from an earlier
            // fixture out of this one.
            var kernel = Ioc.ClearDown();
            // As a singleton, every resolve shares one token store for the fixture's lifetime.
            kernel.Bind<UserTokenStore>().To<ServerFixture.MemoryTokenStore>().InSingletonScope();
            _db = SqlLiteDatabaseConnection.GetDatabaseConnection(Path.Combine(_folder, "lanveria.db"), "test license", "key", "");
            _dbRecipients = SqlLiteDatabaseConnection.GetDatabaseConnection(Path.Combine(_folder, "lanveriamr.db"), "test license", "key", "");
            // Both schemas are created before any repository can be resolved against them.
            new InitializeDatabase().Execute(_db, _dbRecipients);
            kernel.Bind<IDatabaseConnection>().ToConstant(_db);
            // Ninject prefers a matching conditional binding over the plain one, so only
            // ChannelMessageRecipientSqlRepository receives the recipients database; everything
            // else gets the main one.
            kernel.Bind<IDatabaseConnection>().ToConstant(_dbRecipients).WhenInjectedInto(typeof(ChannelMessageRecipientSqlRepository));
            // Bound as a constant so that a test changing Api.Reply, even mid-flow, affects every
            // service already holding the client.
            kernel.Bind<ApiClient>().ToConstant(Api);
            kernel.Bind<InternetConnectionMonitor>().To<ConnectedMonitor>();
            kernel.Bind<PlatformFileSystem>().ToConstant(new FolderFileSystem(_folder));

            // One serialized pair fills both key slots of the network context.
            var keys = LanveriaRsaEncryption.CreateRsaKeyPair().Serialize();
            var network = new SecurityContext.NetworkContext(NetworkId, "Ward", "pc1", keys, "sc1", keys, null, null, null, null, new List<string>());
            kernel.Get<SecurityContext>().Establish(null, "api-token", UserId, "Ann", "Lee", "key", null, null, null, null,
                new List<SecurityContext.NetworkContext> { network }, null, null, null, null, null, new List<string>());
            // The network row is stored so tests can load it, as the patient-case fetch test does.
            kernel.Get<NetworkRepository>().Save(new Network(NetworkId, "Ward"));
        }

        public T Get<T>() => Ioc.Kernel.Get<T>();

        /// <summary>
        /// Resolves the service, starts it and returns it, so a test can both let it react to
        /// events and call it directly.
        /// </summary>
        public T Start<T>() where T : SystemService
        {
            var service = Ioc.Kernel.Get<T>();
            service.Start();
            return service;
        }

        /// <summary>The event bus runs handlers on the thread pool; waits until the condition holds.</summary>
        public static T Until<T>(Func<T> read, Func<T, bool> holds)
        {
            var value = read();
            for (var i = 0; i < 100 && !holds(value); i++)
            {
                Thread.Sleep(50);
                value = read();
            }

            return value;
        }

        public void Dispose()
        {
            Ioc.ClearDown(); // disposes the two connections
            try
            {
                // An IOException, for instance from a file still held open, is swallowed and the
                // folder is left in the temp path.
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }


        /// <summary>
        /// Maps every file name into the fixture's folder, so files written by the app vanish with
        /// the folder.
        /// </summary>
        public class FolderFileSystem : PlatformFileSystem
        {
            private readonly string _folder;

            public FolderFileSystem(string folder) => _folder = folder;

            public string GetQualifiedFilePath(string filename) => Path.Combine(_folder, filename);
            public byte[] GetFileByName(string filename) => File.ReadAllBytes(GetQualifiedFilePath(filename));
            /// <summary>
            /// Returns true whenever the write does not throw; any IO exception reaches the caller.
            /// </summary>
            public bool SaveFileByName(string filename, byte[] data) { File.WriteAllBytes(GetQualifiedFilePath(filename), data); return true; }
            public bool DeleteFileByName(string filename) { File.Delete(GetQualifiedFilePath(filename)); return true; }
            public bool FileExistsWithName(string filename) => File.Exists(GetQualifiedFilePath(filename));
            public StreamReader GetFileStreamReaderByName(string filename) => new StreamReader(GetQualifiedFilePath(filename));
            public StreamWriter GetFileStreamWriterByName(string filename) => new StreamWriter(GetQualifiedFilePath(filename));
            /// <summary>
            /// A null prefix concatenates as empty, so the name is then just the 32 hex digits.
            /// </summary>
            public string GenerateTemporaryFileName(string prefix = null) => prefix + Guid.NewGuid().ToString("N");
            public void AppendTextLineToFile(string filename, string textLine) => File.AppendAllLines(GetQualifiedFilePath(filename), new[] { textLine });
            /// <summary>
            /// The limit is computed as long. For example, kb = 2048 gives 2,097,152 bytes, and
            /// only a larger file is deleted.
            /// </summary>
            public void DeleteFileIfLargerThanKb(string filename, int kb) { if (FileExistsWithName(filename) && GetFileSize(filename) > kb * 1024L) DeleteFileByName(filename); }
            public long GetFileSize(string filename) => new FileInfo(GetQualifiedFilePath(filename)).Length;
            public string RolloverLogFilePath() => GetQualifiedFilePath("log.old");
            public string PrimaryLogFilePath() => GetQualifiedFilePath("log.txt");
        }

        /// <summary>
        /// Always reports Connected; Start and Stop do nothing, and this class never invokes the
        /// OnConnected and OnDisconnected callbacks.
        /// </summary>
        public class ConnectedMonitor : InternetConnectionMonitor
        {
            public void Start() { }
            public void Stop() { }
            public InternetConnectionStates ConnectionState => InternetConnectionStates.Connected;
            public Action OnConnected { get; set; }
            public Action OnDisconnected { get; set; }
        }

        /// <summary>
        /// Answers the time-token request; every other call gets the reply <see cref="Reply"/> gives (default: 503).
        /// </summary>
        public class TestApiClient : ApiClient
        {
            /// <summary>
            /// Returned by GetAsync for /time/0 as the JSON array [17000000000000000]; the first
            /// test finds it as the channel's creation token.
            /// </summary>
            public const long TimeToken = 17000000000000000;

            /// <summary>
            /// Until a test replaces it, every call gets 503 with IsSuccessStatusCode false.
            /// </summary>
            public Func<Uri, string, RestResponse> Reply { get; set; } =
                (uri, body) => new RestResponse { IsSuccessStatusCode = false, StatusCode = HttpStatusCode.ServiceUnavailable };

            /// <summary>
            /// Attempts, delays, token and timeouts are ignored: Reply is called exactly once with
            /// the request body.
            /// </summary>
            public Task<RestResponse> PostAsyncWithRetry(Uri endpointAddress, string requestContent, int attempts,
                int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts)
                => Task.FromResult(Reply(endpointAddress, requestContent));

            /// <summary>
            /// Only an exact path of /time/0 is answered here; every other GET goes to Reply with a
            /// null body.
            /// </summary>
            public Task<RestResponse> GetAsync(Uri endpointAddress, bool useAuthToken, string authToken = null)
                => Task.FromResult(endpointAddress.AbsolutePath == "/time/0"
                    ? new RestResponse { IsSuccessStatusCode = true, StatusCode = HttpStatusCode.OK, Response = "[" + TimeToken + "]" }
                    : Reply(endpointAddress, null));

            public Task<RestResponse> GetAsyncWithRetry(Uri endpointAddress, int attempts, int retryDelayInMilliseconds,
                bool useAuthToken, string authToken = null) => GetAsync(endpointAddress, useAuthToken, authToken);

            /// <summary>
            /// Uploads reach Reply with a null body, so replies can only tell them apart by URI.
            /// </summary>
            public Task<RestResponse> PutBytesAsync(Uri endpointAddress, byte[] requestContent, int timeout = 45)
                => Task.FromResult(Reply(endpointAddress, null));

            /// <summary>
            /// Downloads always yield null bytes without consulting Reply.
            /// </summary>
            public Task<byte[]> GetFile(string url) => Task.FromResult<byte[]>(null);

            public Task<byte[]> GetFileWithRetry(string url, int attempts, int retryDelayInMilliseconds) => GetFile(url);

            public Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent, int attempts,
                int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts)
                => Task.FromResult<RestStreamedResponse>(null);

            public Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent, int attempts,
                int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, Action<string> streamCallback = null,
                params TimeSpan[] timeouts) => Task.FromResult<RestStreamedResponse>(null);
        }
    }
}

/*
 * Runs the mobile network clients against a local HttpListener that the constructor sets up for
 * each test. The constructor picks a free loopback port, points LANVERIA_SERVER at it, and serves
 * requests on a background task until Dispose closes the listener and restores the variable. Each
 * request is recorded under a lock with its method, path and query, Authorization header, content
 * type and body. It is then answered by the test's _reply function, which gets the path and the
 * running request count. The tests compare what the clients sent and how they read the replies,
 * even though the clients are given URIs with other hosts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Lanveria.Mobile.Infrastructure;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Initialization;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Pubnub;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>
    /// Lanveria.Mobile's network clients against a loopback server named by LANVERIA_SERVER.
    /// </summary>
    public class MobileLayerTests : IDisposable
    {
        /// <summary>
        /// Kept so Dispose can restore the variable that the constructor overwrites. xUnit creates
        /// a new instance for each test, so each test gets its own listener and its own restore.
        /// </summary>
        private readonly string _savedServer = Environment.GetEnvironmentVariable("LANVERIA_SERVER");
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// The Serve task and the test thread share this list, so it is only touched while locked
        /// on itself.
        /// </summary>
        private readonly List<(string Method, string Url, string Authorization, string ContentType, string Body)> _requests = new();

        /// <summary>The reply to each request, by its path and query; the request count so far is passed too.</summary>
        private Func<string, int, (int Status, string Body)> _reply;

        public MobileLayerTests()
        {
            // Binding to port 0 lets the operating system choose a free port. The probe is then
            // stopped so that HttpListener can take the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add(address + "/");
            _listener.Start();
            // Set before any client is built, so the clients in each test reach this listener.
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", address);
            // Serve runs in the background for the life of the instance and is not awaited.
            Task.Run(Serve);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", _savedServer);
            _listener.Close();
        }

        /// <summary>
        /// Handles one request at a time: it records the request, asks _reply for the status and
        /// body using the 1-based request count, and writes the body as UTF-8. GetContextAsync
        /// throws once Dispose closes the listener, which ends the loop.
        /// </summary>
        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var request = context.Request;
                int count;
                lock (_requests)
                {
                    _requests.Add((request.HttpMethod, request.Url.PathAndQuery, request.Headers["Authorization"], request.ContentType,
                        new StreamReader(request.InputStream).ReadToEnd()));
                    // The count is taken inside the lock, so the first request is always passed 1.
                    count = _requests.Count;
                }

                // _reply is called outside the lock.
                var (status, body) = _reply(request.Url.PathAndQuery, count);
                context.Response.StatusCode = status;
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private List<(string Method, string Url, string Authorization, string ContentType, string Body)> Requests()
        {
            // Returns a copy, so assertions can enumerate it while Serve keeps adding.
            lock (_requests) return _requests.ToList();
        }

        [Fact]
        public async Task RestClientPostsToTheNamedServerAndReadsSuccessAndErrorReplies()
        {
            // Only groups.open succeeds; every other path gets 400, which the second call relies
            // on.
            _reply = (url, count) => url.StartsWith("/api/groups.open") ? (200, "{\"ok\":true}") : (400, "{\"ok\":false}");
            var client = new RestClient();

            // Only the path and query of this URI reach the listener; its host is not contacted.
            var ok = await client.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/groups.open?v=2"), "{\"a\":1}", 3, 0, true, "tok");
            Assert.True(ok.IsSuccessStatusCode);
            Assert.Equal((HttpStatusCode.OK, "{\"ok\":true}"), (ok.StatusCode, ok.Response));
            var sent = Assert.Single(Requests());
            // The token arrives as a Bearer Authorization header, and the body is sent unchanged.
            Assert.Equal(("POST", "/api/groups.open?v=2", "Bearer tok", "{\"a\":1}"), (sent.Method, sent.Url, sent.Authorization, sent.Body));
            Assert.StartsWith("application/json", sent.ContentType);

            // an error reply is retried as often as asked, and its body is not read
            var failed = await client.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/groups.leave"), "{}", 2, 0, true, "tok");
            Assert.False(failed.IsSuccessStatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, failed.StatusCode);
            Assert.Null(failed.Response);
            // With 2 passed in the attempt position, exactly two requests reach groups.leave.
            Assert.Equal(2, Requests().Count(n => n.Url == "/api/groups.leave"));
        }

        [Fact]
        public async Task TimeTokenIsFetchedWithoutTheBearerTokenFromThePubnubHostTheSettingNames()
        {
            // Every path other than /time/0 gets 404, so the token can only come from that
            // endpoint.
            _reply = (url, count) => url == "/time/0" ? (200, "[16000000000000001]") : (404, "");
            var client = new RestClient();
            // This call carries a bearer token, so the check below shows that the token does not
            // reach the later time request.
            await client.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/x"), "{}", 1, 0, true, "tok");

            // The reply is a one-element JSON array, and its number is returned as the time token.
            Assert.Equal(16000000000000001, await new PubnubTimeTokenProvider(client).GetCurrentTimeToken());
            Assert.Null(Requests().Last().Authorization);
        }

        /// <summary>
        /// Always reports the foreground to the subscriber; Start and Stop do nothing.
        /// </summary>
        private class ForegroundState : UserInterfaceState
        {
            public bool IsInForeground => true;
            public Action<bool> OnIsInForegroundChanged { get; set; }
            public void Start() { }
            public void Stop() { }
        }

        [Fact]
        public void SubscriberBuildsTheV2AddressAndHandsOnEachMessageOfAReply()
        {
            // Clears the Ioc container before this test's objects are built.
            Ioc.ClearDown();
            // The first poll returns two messages and next timetoken 200. Every later poll returns
            // no messages and the same timetoken, so polling continues without delivering more.
            _reply = (url, count) => count == 1
                ? (200, "{\"t\":{\"t\":\"200\",\"r\":1},\"m\":[{\"c\":\"ch1\",\"d\":{\"a\":1},\"p\":{\"t\":\"150\",\"r\":1}},{\"c\":\"ch2\",\"d\":\"x\",\"p\":{\"t\":\"160\"}}]}")
                : (200, "{\"t\":{\"t\":\"200\"},\"m\":[]}");
            var context = new SecurityContext();
            var network = new SecurityContext.NetworkContext("net1", "Ward", "pc1", null, "sc1", null, null, null, null, null, new List<string> { "subscriptionv2" });
            // sub-key, grp1 and acc ess are the values that appear in the subscribe URL. The space
            // in the auth value is sent percent-encoded.
            context.Establish(null, "api", "me", "Ann", "Lee", "key", "grp1", "sub-key", "pub-key", "acc ess", new List<SecurityContext.NetworkContext> { network },
                null, null, null, null, null, null);
            var subscriber = new PubnubChannelSubscriberService(new CoreFixture.ConnectedMonitor(), context, new ForegroundState(), "Android");
            var received = new List<PubNubMessage>();
            subscriber.OnMessageReceived = m => { lock (received) received.Add(m); };

            subscriber.Connect();
            try
            {
                // Waits for at least a second poll and for both messages. The finally block
                // disconnects even if a wait fails, so polling stops either way.
                CoreFixture.Until(() => Requests().Count, n => n >= 2);
                CoreFixture.Until(() => { lock (received) return received.Count; }, n => n == 2);
            }
            finally
            {
                subscriber.Disconnect();
            }

            var urls = Requests().Select(n => n.Url).ToList();
            // The first poll starts at timetoken 0 and sends a 36-character uuid, the channel
            // group and the auth value.
            Assert.Matches(@"^/v2/subscribe/sub-key/,/0\?tt=0&uuid=[0-9a-f-]{36}&channel-group=grp1&auth=acc%20ess$", urls[0]);
            // The second poll resumes from the timetoken 200 given in the first reply.
            Assert.Contains("?tt=200&", urls[1]);
            lock (received)
            {
                // Each message keeps its channel, its payload as JSON text (whitespace is stripped
                // for the comparison) and the timetoken from its own p field: 150 and 160, not the
                // reply's 200.
                Assert.Equal(new[] { ("ch1", "{\"a\":1}", 150L), ("ch2", "x", 160L) },
                    received.Select(n => (n.ServerChannelId, n.MessageContent.Replace("\r", "").Replace("\n", "").Replace(" ", ""), n.TimeToken.Value)));
            }
        }
    }
}

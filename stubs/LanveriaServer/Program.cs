// Stand-in for the app's REST server, which can't be had: a small working replacement (ASP.NET Core on
// the loopback address --urls gives). It keeps real state in memory, seeded from seed.json, and builds
// its replies with the app's own message classes, envelope and encryption (Lanveria.Mobile.Mothership). It "sends" mail and SMS
// by printing "[mail] <address>: <code>" or "[sms] <number>: <code>" on its console.
// Routes: accounts, sign-in, invitations, profile, directory, network users, small services, checklists
// and forms, and the file store (PUT and GET of the URLs it hands out).
// Channels: channels and their sync lists, pins, media URLs, PubNub's publish, subscribe and time, and history.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Server
{
    public class LanveriaServer : IDisposable
    {
        /// <summary>What a handler gets: the body, the caller (when the path needs a token) and the server's own address.</summary>
        public class Call
        {
            public JObject Body { get; set; }
            public State.User User { get; set; }
            public JObject Claims { get; set; }
            public string BaseUrl { get; set; }
        }

        private readonly WebApplication _app;

        public State State { get; }

        public string Url { get; }

        private LanveriaServer(string[] args, string seedPath)
        {
            Ioc.BindSingletonIfNotExisting<CBCSymmetricCipher, DefaultCBCSymmetricCipher>();
            State = State.Load(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            // a PubNub publish carries the message in its path
            builder.WebHost.ConfigureKestrel(o => (o.Limits.MaxRequestLineSize, o.Limits.MaxRequestHeadersTotalSize) = (64 * 1024, 96 * 1024));
            _app = builder.Build();
            Routes.Map(this);
            Channels.Map(this);
            PubNub.Map(this);
            _app.StartAsync().GetAwaiter().GetResult();
            Url = _app.Urls.First();
        }

        public static void Main(string[] args)
        {
            using (var server = new LanveriaServer(args, null))
            {
                Console.WriteLine($"Lanveria server on {server.Url}");
                server._app.WaitForShutdown();
            }
        }

        /// <summary>Starts the server in-process on the given loopback address.</summary>
        public static LanveriaServer Start(string url, string seedPath = null) => new LanveriaServer(new[] { "--urls", url }, seedPath);

        public void Dispose() => _app.StopAsync().GetAwaiter().GetResult();

        /// <summary>
        /// Maps a POST (or another method) whose handler answers a JSON string. scope "api" needs the
        /// api token as bearer, "checklist" the checklist token, null none; a missing or wrong one is 401.
        /// </summary>
        public void Map(string path, Func<Call, string> handler, string scope = "api", string method = "POST")
        {
            _app.MapMethods(path, new[] { method }, async (HttpContext context) =>
            {
                var text = await new StreamReader(context.Request.Body).ReadToEndAsync();
                var call = new Call
                {
                    Body = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text),
                    BaseUrl = $"{context.Request.Scheme}://{context.Request.Host}"
                };
                lock (State)
                {
                    if (scope != null)
                    {
                        var header = context.Request.Headers.Authorization.ToString();
                        call.Claims = header.StartsWith("Bearer ") ? Replies.ReadJwt(State.JwtSecret, header.Substring(7)) : null;
                        call.User = (string)call.Claims?["scope"] == scope ? State.UserById((string)call.Claims["user_id"]) : null;
                        if (call.User == null || call.User.Locked)
                        {
                            return Results.StatusCode(401);
                        }
                    }
                    return Results.Text(handler(call), "application/json");
                }
            });
        }

        /// <summary>Maps a path that answers bytes or a page (not JSON).</summary>
        public void MapRaw(string path, string method, Func<HttpContext, Task<IResult>> handler) =>
            _app.MapMethods(path, new[] { method }, handler);
    }
}

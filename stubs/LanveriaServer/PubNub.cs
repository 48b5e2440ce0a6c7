/*
 * Answers the PubNub calls from the shared State. A publish stores the message under the lock and
 * returns its time token. A subscribe with a nonzero tt releases the lock while it waits on
 * State.NextPublish or its deadline, then returns what was published after tt. Unlike PubNub, the
 * publish and subscribe keys in the paths are never checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Lanveria.Server.State;

namespace Lanveria.Server
{
    /// <summary>
    /// PubNub's part: publish, the v2 subscribe long-poll on channel groups, time; and the streamed history of
    /// what was published. A user's channel group is "cg.&lt;user id&gt;" (as the login names it).
    /// </summary>
    public static class PubNub
    {
        /// <summary>How long a subscribe poll with nothing new waits before it answers empty.</summary>
        public static TimeSpan PollWait { get; set; } = TimeSpan.FromSeconds(25);

        public static void Map(LanveriaServer server)
        {
            var state = server.State;

            server.MapRaw("/time/0", "GET", context => Task.FromResult(Json($"[{LastTimeToken(state)}]")));
            server.MapRaw("/publish/{pubKey}/{subKey}/0/{channel}/0/{message}", "GET", context =>
            {
                var channel = Uri.UnescapeDataString((string)context.Request.RouteValues["channel"]);
                // the message is the last raw path segment, unescaped once
                var raw = context.Features.Get<IHttpRequestFeature>().RawTarget.Split('?')[0].Split('/').Last();
                lock (state)
                {
                    var timeToken = state.Publish(channel, JToken.Parse(Uri.UnescapeDataString(raw)).ToString(Formatting.None));
                    return Task.FromResult(Json($"[1,\"Sent\",\"{timeToken}\"]"));
                }
            });
            // Unlike PubNub, the channels path segment is ignored and no channel-group registry
            // exists: each cg.<user id> group stands for that user's channels in State.
            server.MapRaw("/v2/subscribe/{subKey}/{channels}/0", "GET", async context =>
            {
                var query = context.Request.Query;
                var timeToken = long.TryParse(query["tt"], out var tt) ? tt : 0;
                var users = query["channel-group"].ToString().Split(',').Where(g => g.StartsWith("cg.")).Select(g => state.UserById(g.Substring(3))).Where(u => u != null);
                var deadline = DateTime.UtcNow + PollWait;
                while (true)
                {
                    Task published;
                    lock (state)
                    {
                        var channels = new HashSet<string>(users.SelectMany(state.ChannelsOf));
                        var messages = timeToken == 0 ? new List<Published>() : state.Messages.Where(m => m.TimeToken > timeToken && channels.Contains(m.Channel)).ToList();
                        if (timeToken == 0 || messages.Count > 0 || DateTime.UtcNow >= deadline)
                        {
                            return Json(new JObject
                            {
                                ["t"] = new JObject { ["t"] = state.LastTimeToken.ToString(), ["r"] = 1 },
                                ["m"] = new JArray(messages.Select(m => new JObject { ["c"] = m.Channel, ["d"] = JToken.Parse(m.Message), ["p"] = new JObject { ["t"] = m.TimeToken.ToString(), ["r"] = 1 } }))
                            }.ToString(Formatting.None));
                        }
                        published = state.NextPublish;
                    }
                    await Task.WhenAny(published, Task.Delay(TimeSpan.FromTicks(Math.Max(0, (deadline - DateTime.UtcNow).Ticks)), context.RequestAborted));
                    if (context.RequestAborted.IsCancellationRequested)
                    {
                        return Results.Empty;
                    }
                }
            });

            // history: per family the channel suffixes with the time token after which content, acks and broadcasts are wanted ("" = none)
            server.MapRaw("/api/channels.history_stream", "POST", async context =>
            {
                var body = JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync());
                var header = context.Request.Headers.Authorization.ToString();
                var claims = header.StartsWith("Bearer ") ? Replies.ReadJwt(state.JwtSecret, header.Substring(7)) : null;
                var lines = new List<string>();
                lock (state)
                {
                    var user = (string)claims?["scope"] == "api" ? state.UserById((string)claims["user_id"]) : null;
                    if (user == null)
                    {
                        return Results.StatusCode(401);
                    }
                    var mine = state.ChannelsOf(user);
                    var prefixes = new Dictionary<string, string> { ["p"] = "brd", ["pm"] = "p2p", ["pg"] = "grp", ["pt"] = "patient", ["u"] = "usr", ["s"] = "srv" };
                    foreach (var family in prefixes.Where(f => body["channel_ids"]?[f.Key] != null))
                    {
                        foreach (var entry in body["channel_ids"][family.Key])
                        {
                            var ids = new[] { family.Value + ".", family.Value + "_ack.", family.Value + "_brd." };
                            for (var i = 0; i < ids.Length && i + 1 < entry.Count(); i++)
                            {
                                var channel = ids[i] + entry[0];
                                if ((string)entry[i + 1] == "" || !mine.Contains(channel))
                                {
                                    continue;
                                }
                                var after = long.Parse((string)entry[i + 1]);
                                lines.Add(new JObject
                                {
                                    ["channel_id"] = channel,
                                    ["messages"] = new JArray(state.Messages.Where(m => m.Channel == channel && m.TimeToken > after)
                                        .Select(m => new JObject { ["time_token"] = m.TimeToken, ["message"] = JToken.Parse(m.Message) }))
                                }.ToString(Formatting.None));
                            }
                        }
                    }
                }
                return Results.Text(string.Concat(lines.Select(l => "data: " + l + "\n\n")), "text/event-stream");
            });
        }

        private static long LastTimeToken(State state)
        {
            lock (state)
            {
                return state.LastTimeToken;
            }
        }

        private static IResult Json(string json) => Results.Text(json, "application/json");
    }
}

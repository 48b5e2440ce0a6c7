using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Server
{
    /// <summary>
    /// The server's state, in memory, seeded from seed.json. Every handler locks the whole State
    /// while it reads or changes it.
    /// </summary>
    public class State
    {
        public class KeyPair
        {
            public string Public { get; set; }
            public string Private { get; set; }
            public string Serialized => EncryptionKey.FromRsaKeys(Private, Public).Serialize();

            public static KeyPair Create()
            {
                var key = LanveriaRsaEncryption.CreateRsaKeyPair();
                return new KeyPair { Public = key.PublicKey, Private = key.PrivateKey };
            }
        }

        public class Network
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public int BrandingRevision { get; set; }
            public List<string> PreviewFeatures { get; } = new List<string>();
            public KeyPair ServerKeys { get; set; }
        }

        /// <summary>A user's place on a network: permissions, access token, its "user" and "sync" channels.</summary>
        public class Membership
        {
            public string NetworkId { get; set; }
            public int Permissions { get; set; }
            public string AccessToken { get; set; }
            public string UserChannelId { get; set; }
            public KeyPair UserChannelKeys { get; set; }
            public string SyncChannelId { get; set; }
            public KeyPair SyncChannelKeys { get; set; }
            public bool OnCall { get; set; }
            public JObject MuteSettings { get; set; }
        }

        public class User
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public string FirstNames { get; set; }
            public string Surname { get; set; }
            public string JobTitle { get; set; }
            public string Speciality { get; set; }
            public string Email { get; set; }
            public string Mobile { get; set; }
            public bool EmailVisible { get; set; } = true;
            public bool MobileVisible { get; set; } = true;
            public bool Locked { get; set; }
            public bool Offline { get; set; }
            public int Activity { get; set; }
            public string DatabaseKey { get; set; }
            public string ThumbnailUrl { get; set; }
            public string PendingThumbnailUrl { get; set; }
            public List<string> DeviceTokens { get; } = new List<string>();
            public List<Membership> Memberships { get; } = new List<Membership>();
            public string FullName => $"{FirstNames} {Surname}";
            public Membership On(string networkId) => Memberships.FirstOrDefault(m => m.NetworkId == networkId);
        }

        /// <summary>A one-time login code sent to an address, with the wrong tries made against it.</summary>
        public class LoginCode
        {
            public string Code { get; set; }
            public int Sent { get; set; }
            public int WrongTries { get; set; }
        }

        public class Invitation
        {
            public string Kind { get; set; }
            public string Address { get; set; }
            public string Code { get; set; }
            public string Network { get; set; }
            public string InvitedBy { get; set; }
            public string Name { get; set; }
            public DateTime Expires { get; set; }
            public bool Used { get; set; }
        }

        public class Checklist
        {
            public long Id { get; set; }
            public string Network { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        public class IssuedChecklist
        {
            public string Id { get; set; }
            public Checklist Checklist { get; set; }
            public string StreamId { get; set; }
            public string Status { get; set; }
            public long CreateTs { get; set; }
        }

        public class Form
        {
            public string Id { get; set; }
            public string Network { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
        }

        public class IssuedForm
        {
            public string RequestId { get; set; }
            public Form Form { get; set; }
            public string RecipientId { get; set; }
            public string IssuedBy { get; set; }
        }

        /// <summary>A channel of one of the families: "p2p" (direct), "grp" (private group), "patient" (case), "brd" (broadcast group).</summary>
        public class Channel
        {
            public string Id { get; set; }
            public string NetworkId { get; set; }
            public string Name { get; set; }
            public string Topic { get; set; }
            public string Detail { get; set; }
            public string Hl7 { get; set; }
            public string ClientId { get; set; }
            public string UpdateBy { get; set; }
            public string PriorityFlag { get; set; }
            public bool Closed { get; set; }
            public long CreatedTimeToken { get; set; }
            public KeyPair Keys { get; set; }
            public List<string> Members { get; } = new List<string>();
            public List<string> Admins { get; } = new List<string>();
            public List<string> MutedBy { get; } = new List<string>();
            public string Kind => Id.Split('.')[0];
            public string AckId => Kind + "_ack." + Id.Split('.')[1];
            public string BroadcastId => Kind + "_brd." + Id.Split('.')[1];
        }

        public class Pin
        {
            public string Id { get; set; }
            public string ChannelId { get; set; }
            public string NetworkId { get; set; }
            public string PinnedBy { get; set; }
            public JObject Request { get; set; }
        }

        /// <summary>A message published on a channel, kept for the subscribers and the history.</summary>
        public class Published
        {
            public string Channel { get; set; }
            public long TimeToken { get; set; }
            public string Message { get; set; }
        }

        public const int MaxCodesSent = 5;
        public const int MaxWrongTries = 5;

        public string JwtSecret { get; } = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        /// <summary>The seed file; its min_version, read at each login's answer (so it can be set while logins stand), is the lowest app version the server takes (none: the app's own).</summary>
        public string SeedPath { get; private set; }
        public List<Network> Networks { get; } = new List<Network>();
        public List<User> Users { get; } = new List<User>();
        public List<Invitation> Invitations { get; } = new List<Invitation>();
        public Dictionary<string, LoginCode> LoginCodes { get; } = new Dictionary<string, LoginCode>(StringComparer.OrdinalIgnoreCase);
        public List<Checklist> Checklists { get; } = new List<Checklist>();
        public List<IssuedChecklist> IssuedChecklists { get; } = new List<IssuedChecklist>();
        public List<Form> Forms { get; } = new List<Form>();
        public List<IssuedForm> IssuedForms { get; } = new List<IssuedForm>();
        /// <summary>The file store: PUT and GET of the URLs the server hands out.</summary>
        public ConcurrentDictionary<string, byte[]> Files { get; } = new ConcurrentDictionary<string, byte[]>();
        public List<Channel> Channels { get; } = new List<Channel>();
        public List<Pin> Pins { get; } = new List<Pin>();
        public List<Published> Messages { get; } = new List<Published>();
        public long LastTimeToken { get; private set; } = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 10000;
        private TaskCompletionSource<bool> _published = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>Completes at the next publish (read it under the lock).</summary>
        public Task NextPublish => _published.Task;

        /// <summary>Keeps a message on a channel under a new 17-digit time token and wakes the waiting subscribers.</summary>
        public long Publish(string channel, string message)
        {
            LastTimeToken = Math.Max(LastTimeToken + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() * 10000);
            Messages.Add(new Published { Channel = channel, TimeToken = LastTimeToken, Message = message });
            var published = _published;
            _published = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            published.SetResult(true);
            return LastTimeToken;
        }

        /// <summary>The channels a user's channel group covers: its user and sync channels and those of its channels, each with its companions.</summary>
        public HashSet<string> ChannelsOf(User user) => new HashSet<string>(user.Memberships.SelectMany(m => new[] { m.UserChannelId, m.SyncChannelId })
            .Concat(Channels.Where(c => c.Members.Contains(user.Id)).Select(c => c.Id))
            .SelectMany(id => new[] { id, id.Split('.')[0] + "_ack." + id.Split('.')[1], id.Split('.')[0] + "_brd." + id.Split('.')[1] }));

        public static State Load(string seedPath)
        {
            var seed = JObject.Parse(File.ReadAllText(seedPath));
            var state = new State { SeedPath = seedPath };
            foreach (var n in seed["networks"])
            {
                var network = new Network { Id = (string)n["id"], Name = (string)n["name"], BrandingRevision = (int)n["branding_revision"], ServerKeys = KeyPair.Create() };
                network.PreviewFeatures.AddRange(n["preview_features"]?.Select(f => (string)f) ?? Enumerable.Empty<string>());
                state.Networks.Add(network);
                state.Files[$"branding-{n["id"]}.png"] = Convert.FromBase64String((string)n["branding_png"]);
            }
            foreach (var u in seed["users"])
            {
                var user = new User
                {
                    Id = (string)u["id"], Title = (string)u["title"], FirstNames = (string)u["first_names"], Surname = (string)u["surname"],
                    JobTitle = (string)u["job_title"], Speciality = (string)u["speciality"], Email = (string)u["email"], Mobile = (string)u["mobile"],
                    Locked = (bool?)u["locked"] ?? false
                };
                state.AddUser(user, (string)u["network"], (int)u["permissions"]);
            }
            state.Invitations.AddRange(seed["invitations"].Select(i => new Invitation
            {
                Kind = (string)i["kind"], Address = (string)i["address"], Code = (string)i["code"], Network = (string)i["network"],
                InvitedBy = (string)i["invited_by"], Expires = (DateTime)i["expires"]
            }));
            state.Checklists.AddRange(seed["checklists"].Select(c => c.ToObject<Checklist>()));
            state.Forms.AddRange(seed["forms"].Select(f => f.ToObject<Form>()));
            foreach (var b in seed["broadcast_groups"])
            {
                var group = new Channel { Id = "brd." + Guid.NewGuid().ToString("N"), NetworkId = (string)b["network"], Name = (string)b["name"], Topic = (string)b["topic"], Keys = KeyPair.Create() };
                group.Members.AddRange(state.Members(group.NetworkId).Select(u => u.Id));
                group.Admins.AddRange(b["admins"].Select(a => (string)a));
                state.Channels.Add(group);
            }
            return state;
        }

        public User AddUser(User user, string networkId, int permissions)
        {
            user.DatabaseKey ??= Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
            user.Memberships.Add(new Membership
            {
                NetworkId = networkId,
                Permissions = permissions,
                AccessToken = Guid.NewGuid().ToString("N"),
                UserChannelId = "usr." + Guid.NewGuid().ToString("N"),
                UserChannelKeys = KeyPair.Create(),
                SyncChannelId = "srv." + Guid.NewGuid().ToString("N"),
                SyncChannelKeys = KeyPair.Create()
            });
            Users.Add(user);
            return user;
        }

        public User UserById(string id) => Users.FirstOrDefault(u => u.Id == id);
        public User UserByEmail(string email) => string.IsNullOrWhiteSpace(email) ? null : Users.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        public User UserByMobile(string mobile) => Users.FirstOrDefault(u => u.Mobile == mobile?.Trim());
        public Network NetworkById(string id) => Networks.FirstOrDefault(n => n.Id == id);
        public IEnumerable<User> Members(string networkId) => Users.Where(u => u.On(networkId) != null);

        /// <summary>A random code of six digits, or of six letters and digits for invitations.</summary>
        public static string NewCode(bool letters = false)
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return letters
                ? new string(Enumerable.Range(0, 6).Select(_ => chars[RandomNumberGenerator.GetInt32(chars.Length)]).ToArray())
                : RandomNumberGenerator.GetInt32(1000000).ToString("D6");
        }
    }
}

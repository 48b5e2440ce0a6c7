/*
 * Registers the app's REST handlers on the server: JSON ones through Map, which checks the token
 * and holds the State lock, and byte or page ones through MapRaw. Each handler reads the call
 * body, looks up or changes the shared in-memory State, and answers through Replies. Login codes
 * are kept in State under kind and address; a wrong try is counted, and a right one removes the
 * code. Bytes stored by PUT to /files/{name} back the image check in update_image. A profile
 * change is told to each member of each of the user's networks, and an issued form is posted to
 * the matching recipient channels.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.Checklists;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Forms;
using Lanveria.Mobile.Mothership.Domain.Logging;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.JWT;
using static Lanveria.Server.State;

namespace Lanveria.Server
{
    /// <summary>One handler per path the app calls, but for the channel paths (Channels).</summary>
    public static class Routes
    {
        /// <summary>Members of a network get these permissions when they register from an invitation.</summary>
        public const int MemberPermissions = (1 << (int)NetworkPermissions.OpenPrivateGroup) | (1 << (int)NetworkPermissions.OpenPatientGroup) | (1 << (int)NetworkPermissions.OpenPrivateMessages);

        public static void Map(LanveriaServer server)
        {
            var state = server.State;

            server.Map("/api/email.generate_token", c => SendCode(state, "mail", (string)c.Body["email"], state.UserByEmail((string)c.Body["email"])), null);
            server.Map("/api/sms.generate_token", c => SendCode(state, "sms", (string)c.Body["mobile"], state.UserByMobile((string)c.Body["mobile"])), null);
            server.Map("/api/email.validate_token", c => CheckCode(state, "mail", (string)c.Body["email"], (string)c.Body["token"], state.UserByEmail((string)c.Body["email"])), null);
            server.Map("/api/sms.validate_token", c => CheckCode(state, "sms", (string)c.Body["mobile"], (string)c.Body["token"], state.UserByMobile((string)c.Body["mobile"])), null);
            server.Map("/api/auth.token", c => SignedUser(state, c) is User u ? Replies.Ok(Replies.Authentication(state, u)) : Replies.Error("access_denied"), null);
            server.Map("/api/auth.hash", c => SignedUser(state, c) is User u
                ? Replies.Ok(new AuthenticationHashResponseMessage { Content = new AuthenticationHashResponseMessage.AuthenticationHashResponseContent { DatabaseKey = u.DatabaseKey, Hash = Replies.AuthenticationHash(Replies.Ok(Replies.Authentication(state, u))) } })
                : Replies.Error("access_denied"), null);

            server.Map("/api/email_invite.validate_token", c => ValidateInvite(state, FindInvite(state, "mail", (string)c.Body["email_invite"], (string)c.Body["token"])), null);
            server.Map("/api/sms_invite.validate_token", c => ValidateInvite(state, FindInvite(state, "sms", (string)c.Body["mobile"], (string)c.Body["token"])), null);
            server.Map("/api/email_invite.register_user", c => Register(state, FindInvite(state, "mail", (string)c.Body["email_invite"], (string)c.Body["token"]), c.Body), null);
            server.Map("/api/sms_invite.register_user", c => Register(state, FindInvite(state, "sms", (string)c.Body["sms_invite"], (string)c.Body["token"]), c.Body), null);
            server.Map("/api/email_invite.generate_token", c => Invite(state, c, "mail", (string)c.Body["referral_email"]));
            server.Map("/api/sms_invite.generate_token", c => Invite(state, c, "sms", (string)c.Body["referral_mobile"]));

            server.Map("/api/user_profile.info", c => Profile(state, c));
            server.Map("/api/user_profile.update", c => UpdateProfile(state, c));
            server.Map("/api/user_profile.generate_image_url", c =>
            {
                c.User.PendingThumbnailUrl = $"{c.BaseUrl}/files/img-tn-{c.User.Id}-{Guid.NewGuid():N}.jpg";
                return Replies.Ok(new GenerateUserProfileImageUrlsResponse
                {
                    Content = new GenerateUserProfileImageUrlsResponse.GenerateImageUrlsResponseContent
                    {
                        ImageUrls = new[] { "put", "get" }.Select(m => new GenerateUserProfileImageUrlsResponse.GenerateImageUrlsResponseContent.PresignedImageUrl { HttpMethod = m, Url = c.User.PendingThumbnailUrl }).ToArray()
                    }
                });
            }, method: "GET");
            server.Map("/api/user_profile.update_image", c =>
            {
                if (c.User.PendingThumbnailUrl == null || !state.Files.ContainsKey(Path.GetFileName(c.User.PendingThumbnailUrl)))
                {
                    return Replies.Error("missing_image");
                }
                c.User.ThumbnailUrl = c.User.PendingThumbnailUrl;
                return Replies.Ok(new ResponseMessageBase());
            });
            server.Map("/api/directory.search", c => Directory(state, c));
            server.Map("/api/networkuser.on_call", c => Member(c) is Membership m ? Done(() => m.OnCall = (bool)c.Body["on_call"]) : Replies.Error("unknown_network_member"));

            server.Map("/api/sync/network_users", c => Member(c) is Membership
                ? Replies.Ok(new ListNetworkUsersResponse { Content = new ListNetworkUsersResponse.ListNetworkUsersResponseContent { NetworkId = (string)c.Body["net_id"], UserIds = state.Members((string)c.Body["net_id"]).Select(u => u.Id).ToArray() } })
                : Replies.Error("unknown_network_member"));
            server.Map("/api/sync/network_multi_user", c => Member(c) is Membership
                ? Replies.Array(c.Body["user_ids"].Select(id => state.UserById((string)id)).Where(u => u?.On((string)c.Body["net_id"]) != null)
                    .Select(u => Replies.Ok(new NetworkUsersInfoResponse { Content = UserInfo(u, (string)c.Body["net_id"]) })).ToArray())
                : Replies.Error("unknown_network_member"));
            server.Map("/api/sync/network_user", c => Member(c) is Membership && state.UserById((string)c.Body["user_id"]) is User u && u.On((string)c.Body["net_id"]) != null
                ? Replies.Ok(new NetworkUserInfoResponse { Content = UserInfo(u, (string)c.Body["net_id"]) })
                : Replies.Error("unknown_network_member"));
            server.Map("/api/sync/network_branding_url", c => Member(c) is Membership m
                ? Replies.Ok(new NetworkBrandingResponse { Content = new NetworkBrandingResponse.NetworkBrandingResponseContent { NetworkId = m.NetworkId, BrandingRevision = state.NetworkById(m.NetworkId).BrandingRevision, BrandingUrl = $"{c.BaseUrl}/files/branding-{m.NetworkId}.png" } })
                : Replies.Error("unknown_network_member"));

            server.Map("/api/device.register", c => Done(() => { if (!c.User.DeviceTokens.Contains((string)c.Body["device_token"])) c.User.DeviceTokens.Add((string)c.Body["device_token"]); }));
            server.Map("/api/log.generate_url", c => Replies.Ok(new GenerateLogUrlResponse
            {
                Content = new GenerateLogUrlResponse.GenerateLogUrlResponseContent { Url = new GenerateLogUrlResponse.GenerateLogUrlResponseContent.PresignedLogUrl { HttpMethod = "put", Url = $"{c.BaseUrl}/files/log-{c.User.Id}-{Guid.NewGuid():N}.zip" } }
            }));
            server.Map("/api/user.mute_settings", c => Member(c) is Membership m ? Done(() => m.MuteSettings = c.Body) : Replies.Error("unknown_network_member"));
            server.Map("/api/user.offline", c => Done(() => c.User.Offline = (bool)c.Body["is_offline"]));
            server.Map("/api/activity.clear", c => Done(() => c.User.Activity = 0));

            server.MapRaw("/files/{name}", "PUT", async context =>
            {
                var bytes = new MemoryStream();
                await context.Request.Body.CopyToAsync(bytes);
                state.Files[(string)context.Request.RouteValues["name"]] = bytes.ToArray();
                return Results.Ok();
            });
            server.MapRaw("/files/{name}", "GET", context => System.Threading.Tasks.Task.FromResult(
                state.Files.TryGetValue((string)context.Request.RouteValues["name"], out var bytes) ? Results.Bytes(bytes, "application/octet-stream") : Results.NotFound()));

            Checklists(server, state);
            Forms(server, state);
        }

        private static string Done(Action change)
        {
            change();
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>The caller's membership of the network the body names (net_id or network_id).</summary>
        private static Membership Member(LanveriaServer.Call c) => c.User.On((string)(c.Body["net_id"] ?? c.Body["network_id"]));

        private static string SendCode(State state, string kind, string address, User user)
        {
            if (user == null)
            {
                return Replies.Error("unauthorized");
            }
            if (user.Locked)
            {
                return Replies.Error("access_denied");
            }
            state.LoginCodes.TryGetValue(kind + ":" + address, out var sent);
            if (sent?.Sent >= MaxCodesSent)
            {
                return Replies.Error("dispatch_token_threshold");
            }
            var code = new LoginCode { Code = NewCode(), Sent = (sent?.Sent ?? 0) + 1 };
            state.LoginCodes[kind + ":" + address.Trim()] = code;
            Console.WriteLine($"[{kind}] {address.Trim()}: {code.Code}");
            return kind == "mail"
                ? Replies.Ok(new GenerateEmailTokenResponseMessage { Content = new GenerateEmailTokenResponseMessage.GenerateEmailTokenResponseMessageContent { Email = address } })
                : Replies.Ok(new GenerateSmsTokenResponseMessage());
        }

        private static string CheckCode(State state, string kind, string address, string token, User user)
        {
            if (user == null || user.Locked || !state.LoginCodes.TryGetValue(kind + ":" + address, out var code))
            {
                return Replies.Error("access_denied");
            }
            if (code.WrongTries >= MaxWrongTries)
            {
                return Replies.Error("login_attempts_threshold");
            }
            if (code.Code != token)
            {
                code.WrongTries++;
                return Replies.Error("access_denied");
            }
            state.LoginCodes.Remove(kind + ":" + address);
            return Replies.Ok(Replies.Authentication(state, user));
        }

        /// <summary>The user of an api token this server signed; an expired one may be renewed here.</summary>
        private static User SignedUser(State state, LanveriaServer.Call c)
        {
            try
            {
                var claims = JObject.Parse(JsonWebToken.Decode((string)c.Body["token"], state.JwtSecret, true));
                var user = (string)claims["scope"] == "api" ? state.UserById((string)claims["user_id"]) : null;
                return user?.Locked == false ? user : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Invitation FindInvite(State state, string kind, string address, string code) => state.Invitations.FirstOrDefault(i =>
            i.Kind == kind && string.Equals(i.Address, address?.Trim(), StringComparison.OrdinalIgnoreCase) && string.Equals(i.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase) && !i.Used);

        private static string ValidateInvite(State state, Invitation invite)
        {
            if (invite == null)
            {
                return Replies.Error("invalid_invite");
            }
            if (invite.Expires < DateTime.UtcNow)
            {
                return Replies.Error("expired_invite");
            }
            var reply = JObject.Parse(Replies.Ok(new ResponseMessageBase()));
            reply["payload"] = new JObject { ["net_id"] = invite.Network, ["referral"] = state.UserById(invite.InvitedBy)?.FullName };
            return reply.ToString(Formatting.None);
        }

        private static string Register(State state, Invitation invite, JObject body)
        {
            var refused = invite == null ? "invalid_invite"
                : invite.Expires < DateTime.UtcNow ? "expired_invite"
                : state.UserByEmail((string)body["email"]) != null ? "existing_email"
                : state.UserByMobile((string)body["mobile"]) != null ? "existing_mobile"
                : null;
            if (refused != null)
            {
                return Replies.Error(refused);
            }
            invite.Used = true;
            var user = state.AddUser(new User
            {
                Id = "user-" + Guid.NewGuid().ToString("N"), Title = (string)body["title"], FirstNames = (string)body["first_names"], Surname = (string)body["surname"],
                JobTitle = (string)body["job_title"], Speciality = (string)body["speciality"], Email = (string)body["email"], Mobile = (string)body["mobile"]
            }, invite.Network, MemberPermissions);
            return Replies.Ok(Replies.Authentication(state, user));
        }

        private static string Invite(State state, LanveriaServer.Call c, string kind, string address)
        {
            var membership = Member(c);
            if (membership == null || (membership.Permissions & (1 << (int)NetworkPermissions.InviteNetwork)) == 0 || string.IsNullOrWhiteSpace(address))
            {
                return Replies.Error("access_denied");
            }
            var existing = kind == "mail" ? state.UserByEmail(address) : state.UserByMobile(address);
            if (existing?.On(membership.NetworkId) != null)
            {
                return Replies.Error("existing_network_member");
            }
            var invite = new Invitation { Kind = kind, Address = address.Trim(), Code = NewCode(true), Network = membership.NetworkId, InvitedBy = c.User.Id, Name = (string)c.Body["referral"], Expires = DateTime.UtcNow.AddDays(14) };
            state.Invitations.Add(invite);
            Console.WriteLine($"[{kind}] {invite.Address}: {invite.Code}");
            return Replies.Ok(new ResponseMessageBase());
        }

        private static string Profile(State state, LanveriaServer.Call c)
        {
            var user = state.UserById((string)c.Body["user_id"]);
            var membership = user?.On((string)c.Body["net_id"]);
            if (membership == null || Member(c) == null)
            {
                return Replies.Error("unknown_network_member");
            }
            var self = user == c.User;
            return Replies.Ok(new UserProfileResponseMessage
            {
                Email = self || user.EmailVisible ? user.Email : null, Mobile = self || user.MobileVisible ? user.Mobile : null,
                Title = user.Title, JobTitle = user.JobTitle, Speciality = user.Speciality, FirstName = user.FirstNames, LastName = user.Surname,
                ProfileThumbnailUrl = user.ThumbnailUrl, ProfileImageUrl = user.ThumbnailUrl, OnCall = membership.OnCall,
                EmailVisiblePublic = user.EmailVisible, MobileVisiblePublic = user.MobileVisible
            });
        }

        private static string UpdateProfile(State state, LanveriaServer.Call c)
        {
            var b = c.Body;
            var other = b["email"] != null ? state.UserByEmail((string)b["email"]) : null;
            if (other != null && other != c.User)
            {
                return Replies.Error("existing_email");
            }
            other = b["mobile"] != null ? state.UserByMobile((string)b["mobile"]) : null;
            if (other != null && other != c.User)
            {
                return Replies.Error("existing_mobile");
            }
            var u = c.User;
            u.Email = (string)b["email"] ?? u.Email;
            u.Mobile = (string)b["mobile"] ?? u.Mobile;
            u.Title = (string)b["title"] ?? u.Title;
            u.JobTitle = (string)b["job_title"] ?? u.JobTitle;
            u.Speciality = (string)b["speciality"] ?? u.Speciality;
            u.FirstNames = (string)b["first_names"] ?? u.FirstNames;
            u.Surname = (string)b["surname"] ?? u.Surname;
            u.EmailVisible = (bool?)b["email_visible_public"] ?? u.EmailVisible;
            u.MobileVisible = (bool?)b["mobile_visible_public"] ?? u.MobileVisible;
            // the networks' members take the changed profile as the app reads it, from a join_network message
            foreach (var m in u.Memberships)
            {
                foreach (var member in state.Members(m.NetworkId))
                {
                    Channels.TellUser(state, member, m.NetworkId, "join_network", new JObject
                    {
                        ["net_id"] = m.NetworkId, ["user_id"] = u.Id, ["first_names"] = u.FirstNames, ["surname"] = u.Surname,
                        ["title"] = u.Title, ["job_title"] = u.JobTitle, ["speciality"] = u.Speciality
                    });
                }
            }
            return Replies.Ok(new ResponseMessageBase());
        }

        private static string Directory(State state, LanveriaServer.Call c)
        {
            if (Member(c) == null)
            {
                return Replies.Error("unknown_network_member");
            }
            var q = ((string)c.Body["q"] ?? "").Trim();
            bool Has(string s) => s?.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
            return Replies.Array(state.Members((string)c.Body["net_id"])
                .Where(u => Has(u.FullName) || Has(u.JobTitle) || Has(u.Speciality) || Has(u.Email))
                .Select(u => Replies.Ok(new SearchDirectoryResponseMessage
                {
                    UserId = u.Id, FirstName = u.FirstNames, LastName = u.Surname, Title = u.Title, JobTitle = u.JobTitle, Speciality = u.Speciality,
                    Email = u.EmailVisible ? u.Email : null, Mobile = u.MobileVisible ? u.Mobile : null, ProfileThumbnailUrl = u.ThumbnailUrl, OnCall = u.On((string)c.Body["net_id"]).OnCall
                })).ToArray());
        }

        private static NetworkUserInfoResponse.NetworkUserInfoResponseContent UserInfo(User u, string networkId) => new NetworkUserInfoResponse.NetworkUserInfoResponseContent
        {
            NetworkId = networkId, UserId = u.Id, FirstName = u.FirstNames, LastName = u.Surname, Title = u.Title, JobTitle = u.JobTitle, Speciality = u.Speciality,
            PublicKey = u.On(networkId).UserChannelKeys.Public, PublicKeyVersion = "1"
        };

        /// <summary>Replies of the checklist and forms services: {ok, error{id, message}, data}.</summary>
        private static string Data<T>(T message, object data) where T : class
        {
            var o = JObject.FromObject(message);
            o["ok"] = data != null;
            o["data"] = data == null ? null : JToken.FromObject(data);
            if (data == null)
            {
                o["error"] = JObject.FromObject(new ApiServerResponseMessageError { Id = "not_found", Message = "No such item on this network" });
            }
            return o.ToString(Formatting.None);
        }

        private static void Checklists(LanveriaServer server, State state)
        {
            server.Map("/v1/checklist/legacy/checklist.grant_token", c => Member(c) is Membership m
                ? Data(new ChecklistRequestJWTResponseMessage(), new { network_id = m.NetworkId, jwt = Replies.Jwt(state.JwtSecret, new { user_id = c.User.Id, scope = "checklist", network_id = m.NetworkId, stream_id = (string)c.Body["stream_id"], exp = Replies.Now + 3600 }) })
                : Data(new ChecklistRequestJWTResponseMessage(), null));
            Func<LanveriaServer.Call, bool> granted = c => (string)c.Claims["network_id"] == (string)c.Body["network_id"] && Member(c) != null;
            server.Map("/v1/checklist/legacy/checklist.list", c => Data(new ChecklistListResponseMessage(), granted(c)
                ? new ChecklistListResponseMessage.ChecklistListResponseContent
                {
                    NetworkId = (string)c.Body["network_id"],
                    Checklists = state.Checklists.Where(l => l.Network == (string)c.Body["network_id"]).Select(l => new ChecklistListResponseMessage.CheckList { CheckListId = l.Id, ChecklistName = l.Name, ChecklistDescription = l.Description }).ToList()
                } : null), "checklist");
            server.Map("/v1/checklist/legacy/checklist.list_issued_checklists", c => Data(new ChecklistListIssuedResponseMessage(), granted(c)
                ? new ChecklistListIssuedResponseMessage.ChecklistListIssuedResponseContent
                {
                    IssuedChecklists = state.IssuedChecklists.Where(i => i.Checklist.Network == (string)c.Body["network_id"] && i.StreamId == (string)c.Body["stream_id"]).Select(i => new ChecklistListIssuedResponseMessage.IssuedChecklist
                    {
                        CheckListId = i.Checklist.Id, IssuedCheckListId = i.Id, ChecklistName = i.Checklist.Name, ChecklistDescription = i.Checklist.Description, Status = i.Status, CreateTS = i.CreateTs
                    }).ToList()
                } : null), "checklist");
            server.Map("/v1/checklist/legacy/checklist.issue_checklist", c =>
            {
                var checklist = granted(c) ? state.Checklists.FirstOrDefault(l => l.Id == (long)c.Body["checklist_id"] && l.Network == (string)c.Body["network_id"]) : null;
                var issued = checklist == null ? null : new IssuedChecklist { Id = Guid.NewGuid().ToString("N"), Checklist = checklist, StreamId = (string)c.Body["stream_id"], Status = "open", CreateTs = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
                if (issued != null)
                {
                    state.IssuedChecklists.Add(issued);
                }
                return Data(new ChecklistIssueResponseMessage(), issued == null ? null : new ChecklistIssueResponseMessage.ChecklistIssueResponseContent
                {
                    NetworkId = checklist.Network, ServerChannelId = issued.StreamId, ChecklistId = checklist.Id, IssuedChecklistId = issued.Id, ChecklistJWT = IssuedJwt(state, c, issued)
                });
            }, "checklist");
            server.Map("/v1/checklist/legacy/checklist.open_issued_checklist", c =>
            {
                var issued = granted(c) ? state.IssuedChecklists.FirstOrDefault(i => i.Id == (string)c.Body["issued_checklist_id"] && i.Checklist.Network == (string)c.Body["network_id"]) : null;
                return Data(new ChecklistOpenIssuedChecklistResponseMessage(), issued == null ? null : new ChecklistOpenIssuedChecklistResponseMessage.ChecklistOpenIssuedChecklistResponseContent
                {
                    NetworkId = issued.Checklist.Network, IssuedChecklistId = issued.Id, Name = issued.Checklist.Name, Description = issued.Checklist.Description, Status = issued.Status, ChecklistJWT = IssuedJwt(state, c, issued)
                });
            }, "checklist");
        }

        private static string IssuedJwt(State state, LanveriaServer.Call c, IssuedChecklist issued) =>
            Replies.Jwt(state.JwtSecret, new { user_id = c.User.Id, scope = "issued_checklist", issued_checklist_id = issued.Id, exp = Replies.Now + 3600 });

        private static void Forms(LanveriaServer server, State state)
        {
            server.Map("/v1/feedback/legacy/schema.list", c => Data(new FormsListDataResponseMessage(), Member(c) is Membership m
                ? new FormsListData { NetworkId = m.NetworkId, forms = state.Forms.Where(f => f.Network == m.NetworkId).Select(f => new FormsListResponseMessage { FormId = f.Id, FormName = f.Name, Description = f.Description }).ToList() }
                : null));
            server.Map("/v1/feedback/legacy/mobile.issue", c =>
            {
                var form = Member(c) != null ? state.Forms.FirstOrDefault(f => f.Id == (string)c.Body["form_id"] && f.Network == (string)c.Body["network_id"]) : null;
                var issued = form == null ? null : c.Body["recipients"].Select(r => new IssuedForm { RequestId = Guid.NewGuid().ToString("N"), Form = form, RecipientId = (string)r["recipient_id"], IssuedBy = c.User.Id }).ToList();
                issued?.ForEach(state.IssuedForms.Add);
                var reply = issued == null ? null : new RequestFormListData
                {
                    IssuedForms = issued.Select(i => new IssuedForms
                    {
                        RequestId = i.RequestId, RecipientId = i.RecipientId,
                        Attachment = new ChannelInteractiveMessageResponseMessage.ChannelInteractiveMessageResponseMessageAttachmentsContent
                        {
                            TemplateType = "button", Text = form.Name,
                            Buttons = new System.Collections.Generic.List<ChannelInteractiveMessageResponseMessage.ChannelInteractiveMessageResponseMessageAttachmentsButtonsContent>
                            {
                                new ChannelInteractiveMessageResponseMessage.ChannelInteractiveMessageResponseMessageAttachmentsButtonsContent { Text = "Open form", Type = "web_url", Url = $"{c.BaseUrl}/forms/{i.RequestId}", UrlType = "form", WebviewHeightRatio = "full" }
                            }
                        }
                    }).ToList()
                };
                // Each recipient channel (its id without the family prefix) gets the form as an interactive message.
                foreach (var i in reply?.IssuedForms ?? new System.Collections.Generic.List<IssuedForms>())
                {
                    if (state.Channels.FirstOrDefault(ch => ch.NetworkId == form.Network && ch.Id.Split('.')[1] == i.RecipientId) is Channel channel)
                    {
                        Channels.Tell(state, channel.NetworkId, channel.Id, channel.Keys.Public, "interactive_message", new JObject
                        {
                            ["cnl_id"] = channel.Id, ["net_id"] = channel.NetworkId, ["mid"] = Guid.NewGuid().ToString("N"), ["ts"] = DateTime.UtcNow, ["text"] = form.Name,
                            ["attachments"] = new JArray(JObject.FromObject(i.Attachment))
                        });
                    }
                }
                return Data(new RequestFormResponseMessage(), reply);
            });
            server.MapRaw("/forms/{id}", "GET", context => System.Threading.Tasks.Task.FromResult(
                state.IssuedForms.FirstOrDefault(i => i.RequestId == (string)context.Request.RouteValues["id"]) is IssuedForm f
                    ? Results.Content($"<html><body><h1>{WebUtility.HtmlEncode(f.Form.Name)}</h1><p>{WebUtility.HtmlEncode(f.Form.Description)}</p></body></html>", "text/html")
                    : Results.NotFound()));
        }
    }
}

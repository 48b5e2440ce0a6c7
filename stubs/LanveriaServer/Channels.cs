using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using static Lanveria.Server.State;

namespace Lanveria.Server
{
    /// <summary>
    /// One handler per channel path: the channel families, their sync lists, pins and media URLs.
    /// Members hear of every change through the PubNub side, in the server messages the app decodes.
    /// </summary>
    public static class Channels
    {
        public static void Map(LanveriaServer server)
        {
            var state = server.State;

            server.Map("/api/channels.open", c => OpenDirect(state, c));
            server.Map("/api/groups.open", c => OpenGroup(state, c, "grp"));
            server.Map("/api/patients.open", c => OpenGroup(state, c, "patient"));
            server.Map("/api/patients.reopen", c => Mine(state, c, "patient") is Channel ch ? Reopen(state, c, ch) : Replies.Error("unknown_channel"));
            server.Map("/api/groups.leave", c => Leave(state, c, "private_group"));
            server.Map("/api/patients.leave", c => Leave(state, c, "patient_group"));
            server.Map("/api/groups.join", c => Mine(state, c, "grp") is Channel ch ? JoinMember(state, c, ch) : Replies.Error("unknown_channel"));
            server.Map("/api/groups.rename", c => Mine(state, c, "grp") is Channel ch ? Done(() =>
            {
                (ch.Name, ch.UpdateBy) = ((string)c.Body["grp_name"], c.User.Id);
                Broadcast(state, ch, "change_name_private_group_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["grp_name"] = ch.Name });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/groups.set_topic", c => Mine(state, c, "grp") is Channel ch ? Done(() =>
            {
                (ch.Topic, ch.UpdateBy) = ((string)c.Body["topic"], c.User.Id);
                Broadcast(state, ch, "set_topic_private_group_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["topic"] = ch.Topic });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/groups.promote_admin", c => Mine(state, c, "grp") is Channel ch ? ChangeAdmin(state, c, ch, true) : Replies.Error("unknown_channel"));
            server.Map("/api/groups.demote_admin", c => Mine(state, c, "grp") is Channel ch ? ChangeAdmin(state, c, ch, false) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.join", c => Mine(state, c, "patient") is Channel ch ? JoinMember(state, c, ch) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.promote_admin", c => Mine(state, c, "patient") is Channel ch ? ChangeAdmin(state, c, ch, true) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.demote_admin", c => Mine(state, c, "patient") is Channel ch ? ChangeAdmin(state, c, ch, false) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.close", c => Mine(state, c, "patient") is Channel ch ? Done(() =>
            {
                ch.Closed = true;
                Broadcast(state, ch, "close_patient_group", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["closed_by"] = c.User.Id });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.rename", c => Mine(state, c, "patient") is Channel ch ? Done(() =>
            {
                ch.Name = (string)c.Body["grp_name"];
                ch.UpdateBy = c.User.Id;
                Broadcast(state, ch, "change_name_patient_group_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["grp_name"] = ch.Name, ["update_by"] = c.User.Id, ["update_ts"] = Replies.Now });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.set_detail", c => Mine(state, c, "patient") is Channel ch ? Done(() =>
            {
                (ch.Detail, ch.Hl7, ch.UpdateBy) = ((string)c.Body["detail"], (string)c.Body["hl7"], c.User.Id);
                Broadcast(state, ch, "set_detail_patient_group_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["detail"] = ch.Detail, ["hl7"] = ch.Hl7, ["update_by"] = c.User.Id, ["update_ts"] = Replies.Now });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.flag_case_priority", c => Mine(state, c, "patient") is Channel ch ? Done(() =>
            {
                ch.PriorityFlag = (string)c.Body["priority_flag"];
                Broadcast(state, ch, "flag_case_priority_patient_group_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["user_id"] = c.User.Id, ["priority_flag"] = ch.PriorityFlag });
            }) : Replies.Error("unknown_channel"));
            server.Map("/api/patients.search", c => c.User.On((string)c.Body["net_id"]) == null ? Replies.Error("unknown_network_member") : Replies.Array(state.Channels
                .Where(ch => ch.Kind == "patient" && ch.NetworkId == (string)c.Body["net_id"] && ch.Members.Contains(c.User.Id)
                    && $"{ch.Name} {ch.Detail}".IndexOf(((string)c.Body["q"] ?? "").Trim(), StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(ch => Replies.Ok(new SearchExistingPatientCasesResponseMessage { NetworkId = ch.NetworkId, ChannelId = ch.Id, Name = ch.Name, DateOpened = ch.CreatedTimeToken / 10000 })).ToArray()));
            foreach (var family in new[] { "channels", "groups", "patients" })
            {
                server.Map($"/api/{family}.mute", c => Mine(state, c, null) is Channel ch ? Done(() =>
                {
                    ch.MutedBy.Remove(c.User.Id);
                    if ((bool)c.Body["mute"])
                    {
                        ch.MutedBy.Add(c.User.Id);
                    }
                }) : Replies.Error("unknown_channel"));
                server.Map($"/api/{family}.pin", c => Mine(state, c, null) is Channel ch
                    ? Done(() => state.Pins.Add(new Pin { Id = (string)c.Body["pin_id"], ChannelId = ch.Id, NetworkId = ch.NetworkId, PinnedBy = c.User.Id, Request = c.Body }))
                    : Replies.Error("unknown_channel"));
                server.Map($"/api/{family}.unpin", c => Mine(state, c, null) is Channel ch
                    ? Done(() => state.Pins.RemoveAll(p => p.Id == (string)c.Body["pin_id"] && p.ChannelId == ch.Id))
                    : Replies.Error("unknown_channel"));
            }

            server.Map("/api/sync/public_groups", c => SyncList(state, c, "brd", ch => Reply<GetPublicGroupChannelsResponseMessage>(Keys(ch, new JObject
            {
                ["cnl_id"] = ch.Id, ["grp_name"] = ch.Name, ["net_id"] = ch.NetworkId, ["topic"] = ch.Topic,
                ["members"] = new JArray(ch.Members.Select(m => new JObject { ["user_id"] = m, ["permissions"] = ch.Admins.Contains(m) ? (1 << (int)PublicGroupPermissions.Read) | (1 << (int)PublicGroupPermissions.Write) : 1 << (int)PublicGroupPermissions.Read }))
            }))));
            server.Map("/api/sync/private_message_groups_by_member", c => SyncList(state, c, "p2p", ch => Reply<GetPrivateMessageChannelsResponseMessage>(Keys(ch, new JObject
            {
                ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["cnl_ack_id"] = ch.AckId, ["members"] = new JArray(ch.Members.Select(m => new JObject { ["user_id"] = m }))
            }))));
            server.Map("/api/sync/private_groups_by_member", c => SyncList(state, c, "grp", ch => Reply<GetPrivateGroupChannelsResponseMessage>(Group(ch, c.User))));
            server.Map("/api/sync/patient_groups_by_member", c => SyncList(state, c, "patient", ch => Reply<GetPatientGroupChannelsResponseMessage>(Group(ch, c.User))));
            server.Map("/api/sync/private_group_by_member", c => Mine(state, c, "grp") is Channel ch
                ? Replies.Encrypted(Reply<GetPrivateGroupChannelDetailsResponseMessage>(Group(ch, c.User), "1"), c.User.On(ch.NetworkId).UserChannelKeys.Public)
                : Replies.Error("unknown_channel"));
            server.Map("/api/sync/patient_group_by_member", c => Mine(state, c, "patient") is Channel ch
                ? Replies.Encrypted(Reply<GetPatientGroupChannelDetailsResponseMessage>(Group(ch, c.User), "1"), c.User.On(ch.NetworkId).UserChannelKeys.Public)
                : Replies.Error("unknown_channel"));
            server.Map("/api/sync/private_group_members", c => Mine(state, c, "grp") is Channel ch ? Replies.Ok(Reply<GetPrivateGroupChannelMembersResponseMessage>(Members(ch))) : Replies.Error("unknown_channel"));
            server.Map("/api/sync/patient_group_members", c => Mine(state, c, "patient") is Channel ch ? Replies.Ok(Reply<GetPatientGroupChannelMembersResponseMessage>(Members(ch))) : Replies.Error("unknown_channel"));
            server.Map("/api/sync/pins", c => Pins(state, c, state.Channels.Where(ch => ch.NetworkId == (string)c.Body["net_id"])));
            server.Map("/api/sync/pins_by_group", c => Pins(state, c, state.Channels.Where(ch => ch.Id == (string)c.Body["cnl_id"])));

            server.Map("/api/images.generate_url", c => Mine(state, c, null) is Channel ch ? Replies.Ok(Reply<GenerateImageUrlsResponse>(new JObject
            {
                ["image_urls"] = new JArray(new[] { "img-tn-", "img-" }.Select(prefix => $"{c.BaseUrl}/files/{prefix}{Guid.NewGuid():N}")
                    .SelectMany(url => new[] { "put", "get" }.Select(method => new JObject { ["http_method"] = method, ["url"] = Presigned(url) })))
            })) : Replies.Error("unknown_channel"));
            server.Map("/api/images.regenerate_url", c => Mine(state, c, null) is Channel ch ? Reply<ReGenerateImageUrlsResponse>(new JObject
            {
                ["image_urls"] = new JArray(c.Body["urls"].Select(url => new JObject { ["http_method"] = "get", ["url"] = Presigned(new Uri((string)url).GetLeftPart(UriPartial.Path)) }))
            }).EncodeMessage() : Replies.Error("unknown_channel"));
        }

        /// <summary>A file URL of this server that the app takes as presigned for an hour.</summary>
        private static string Presigned(string url) => $"{url}?Expires={Replies.Now + 3600}";

        private static string Done(Action change)
        {
            change();
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>A reply or server message of the app's own class T around the payload.</summary>
        private static T Reply<T>(JObject payload, string version = null)
        {
            var message = new JObject { ["payload"] = payload, ["version"] = version }.ToObject<T>();
            return message;
        }

        /// <summary>The channel the body names (cnl_id) when the caller is a member of it, of the given family (null: any).</summary>
        private static Channel Mine(State state, LanveriaServer.Call c, string kind) =>
            state.Channels.FirstOrDefault(ch => ch.Id == (string)c.Body["cnl_id"] && (kind == null || ch.Kind == kind) && ch.Members.Contains(c.User.Id));

        private static JObject Keys(Channel ch, JObject payload)
        {
            payload["cnl_enc_private_key"] = ch.Keys.Private;
            payload["cnl_enc_public_key"] = ch.Keys.Public;
            return payload;
        }

        private static JArray MemberList(Channel ch) => new JArray(ch.Members.Select(m => new JObject { ["user_id"] = m, ["is_admin"] = ch.Admins.Contains(m) }));

        private static JObject Members(Channel ch) => new JObject { ["cnl_id"] = ch.Id, ["user_ids"] = MemberList(ch) };

        /// <summary>A private group or patient case as the sync lists and the join message carry it (a case's sync replies read its detail from "topic", the join message from "detail").</summary>
        private static JObject Group(Channel ch, User user) => Keys(ch, new JObject
        {
            ["cnl_id"] = ch.Id, ["grp_name"] = ch.Name, ["net_id"] = ch.NetworkId, ["topic"] = ch.Kind == "patient" ? ch.Detail : ch.Topic, ["detail"] = ch.Detail, ["hl7"] = ch.Hl7,
            ["is_muted"] = ch.MutedBy.Contains(user.Id), ["client_id"] = ch.ClientId, ["cnl_ack_id"] = ch.AckId, ["cnl_brd_id"] = ch.BroadcastId, ["cnl_enc_key_ver"] = "1",
            ["update_by"] = ch.UpdateBy, ["case_priority_flag"] = ch.PriorityFlag, ["first_message_timestamp"] = ch.CreatedTimeToken, ["members"] = MemberList(ch)
        });

        /// <summary>The caller's channels of one family on the network, each encrypted for the caller.</summary>
        private static string SyncList(State state, LanveriaServer.Call c, string kind, Func<Channel, ResponseMessageBase> reply)
        {
            var membership = c.User.On((string)c.Body["net_id"]);
            return membership == null ? Replies.Error("unknown_network_member") : Replies.Array(state.Channels
                .Where(ch => ch.Kind == kind && ch.NetworkId == membership.NetworkId && ch.Members.Contains(c.User.Id) && !ch.Closed)
                .Select(ch => Replies.Encrypted(reply(ch), membership.UserChannelKeys.Public)).ToArray());
        }

        private static string Pins(State state, LanveriaServer.Call c, IEnumerable<Channel> channels)
        {
            var mine = channels.Where(ch => ch.Members.Contains(c.User.Id)).Select(ch => ch.Id).ToList();
            return Replies.Ok(Reply<GetPinnedMessagesResponseMessage>(new JObject
            {
                ["networkId"] = (string)c.Body["net_id"],
                ["pins"] = new JArray(state.Pins.Where(p => mine.Contains(p.ChannelId)).Select(p => new JObject
                {
                    ["cnl_id"] = p.ChannelId, ["pin_id"] = p.Id, ["pinned_by"] = p.PinnedBy, ["media_url"] = p.Request["media_url"], ["thumb_url"] = p.Request["thumb_url"],
                    ["enc_data_key"] = p.Request["enc_data_key"], ["enc_data_key_version"] = p.Request["enc_data_key_version"], ["media_type"] = p.Request["media_type"], ["caption"] = p.Request["caption"]
                }))
            }));
        }

        private static Channel NewChannel(State state, string kind, string networkId, IEnumerable<string> members)
        {
            var ch = new Channel { Id = kind + "." + Guid.NewGuid().ToString("N"), NetworkId = networkId, Keys = KeyPair.Create(), CreatedTimeToken = state.LastTimeToken };
            ch.Members.AddRange(members.Distinct().Where(id => state.UserById(id)?.On(networkId) != null));
            state.Channels.Add(ch);
            return ch;
        }

        /// <summary>A direct channel between the caller and the user the body names; both hear of it on their user channels.</summary>
        private static string OpenDirect(State state, LanveriaServer.Call c)
        {
            var networkId = (string)c.Body["net_id"];
            var other = state.UserById((string)c.Body["user_id"]);
            if (c.User.On(networkId) == null || other?.On(networkId) == null || other == c.User)
            {
                return Replies.Error("unknown_network_member");
            }
            var ch = state.Channels.FirstOrDefault(n => n.Kind == "p2p" && n.NetworkId == networkId && n.Members.Contains(c.User.Id) && n.Members.Contains(other.Id))
                ?? NewChannel(state, "p2p", networkId, new[] { c.User.Id, other.Id });
            foreach (var member in ch.Members)
            {
                TellUser(state, state.UserById(member), ch.NetworkId, "join_private_message", Keys(ch, new JObject
                {
                    ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["user_id1"] = c.User.Id, ["user_id2"] = other.Id, ["cnl_ack_id"] = ch.AckId
                }));
            }
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>A private group or patient case with the members and admins the body names (the caller among them).</summary>
        private static string OpenGroup(State state, LanveriaServer.Call c, string kind)
        {
            if (c.User.On((string)c.Body["net_id"]) == null)
            {
                return Replies.Error("unknown_network_member");
            }
            var ch = NewChannel(state, kind, (string)c.Body["net_id"], c.Body["user_ids"].Select(u => (string)u).Append(c.User.Id));
            ch.Admins.AddRange(c.Body["admin_ids"]?.Select(u => (string)u).Where(ch.Members.Contains) ?? Enumerable.Empty<string>());
            (ch.Name, ch.Topic, ch.ClientId) = ((string)c.Body["grp_name"], (string)c.Body["purpose"], (string)c.Body["client_id"]);
            if (c.Body["patient"] is JObject patient)
            {
                (ch.Detail, ch.Hl7) = ($"{patient["identifier"]}|{patient["details"]}", (string)patient["hl7"]);
            }
            TellJoined(state, ch, ch.Members);
            return Replies.Ok(new ResponseMessageBase());
        }

        private static string Reopen(State state, LanveriaServer.Call c, Channel ch)
        {
            var joined = c.Body["user_ids"].Select(u => (string)u).Where(u => !ch.Members.Contains(u) && state.UserById(u)?.On(ch.NetworkId) != null).ToList();
            ch.Members.AddRange(joined);
            ch.Admins.AddRange(c.Body["admin_ids"].Select(u => (string)u).Where(u => ch.Members.Contains(u) && !ch.Admins.Contains(u)));
            // a reopened case starts at normal priority, as an opened one does: the join message the reopener's copy is made from carries no flag
            (ch.Closed, ch.ClientId, ch.PriorityFlag) = (false, (string)c.Body["client_id"], null);
            TellJoined(state, ch, ch.Members);
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>An admin adds a user of the network (as admin when the body says so); all hear of it as at the opening.</summary>
        private static string JoinMember(State state, LanveriaServer.Call c, Channel ch)
        {
            var userId = (string)c.Body["user_id"];
            if (!ch.Admins.Contains(c.User.Id) || state.UserById(userId)?.On(ch.NetworkId) == null)
            {
                return Replies.Error("unknown_member");
            }
            if (!ch.Members.Contains(userId))
            {
                ch.Members.Add(userId);
            }
            if ((bool?)c.Body["is_admin"] == true && !ch.Admins.Contains(userId))
            {
                ch.Admins.Add(userId);
            }
            TellJoined(state, ch, new[] { userId });
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>An admin makes a member an admin or takes it back; the members hear of it on the broadcast channel.</summary>
        private static string ChangeAdmin(State state, LanveriaServer.Call c, Channel ch, bool promote)
        {
            var userId = (string)c.Body["user_id"];
            if (!ch.Admins.Contains(c.User.Id) || !ch.Members.Contains(userId))
            {
                return Replies.Error("unknown_member");
            }
            ch.Admins.Remove(userId);
            if (promote)
            {
                ch.Admins.Add(userId);
            }
            var family = ch.Kind == "grp" ? "private_group" : "patient_group";
            Broadcast(state, ch, $"{(promote ? "promote" : "demote")}_admin_{family}_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["user_id"] = userId });
            return Replies.Ok(new ResponseMessageBase());
        }

        /// <summary>Each new member gets the channel on its user channel; the members hear of each one on the broadcast channel.</summary>
        private static void TellJoined(State state, Channel ch, IEnumerable<string> joined)
        {
            var family = ch.Kind == "grp" ? "private_group" : "patient_group";
            foreach (var member in joined.ToList())
            {
                TellUser(state, state.UserById(member), ch.NetworkId, "join_" + family, Group(ch, state.UserById(member)));
                Broadcast(state, ch, $"join_{family}_broadcast", new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["user_id"] = member, ["is_admin"] = ch.Admins.Contains(member) });
            }
        }

        /// <summary>A member leaves (or is removed by an admin): the others hear it on the broadcast channel, the member on its user channel.</summary>
        private static string Leave(State state, LanveriaServer.Call c, string family)
        {
            var ch = Mine(state, c, family == "private_group" ? "grp" : "patient");
            var userId = (string)c.Body["user_id"] ?? c.User.Id;
            if (ch == null || !ch.Members.Contains(userId) || (userId != c.User.Id && !ch.Admins.Contains(c.User.Id)))
            {
                return Replies.Error("unknown_member");
            }
            var payload = new JObject { ["cnl_id"] = ch.Id, ["net_id"] = ch.NetworkId, ["user_id"] = userId };
            Broadcast(state, ch, $"leave_{family}_broadcast", payload);
            TellUser(state, state.UserById(userId), ch.NetworkId, "leave_" + family, (JObject)payload.DeepClone());
            ch.Members.Remove(userId);
            ch.Admins.Remove(userId);
            return Replies.Ok(new ResponseMessageBase());
        }

        internal static void TellUser(State state, User user, string networkId, string messageType, JObject payload) =>
            Tell(state, networkId, user.On(networkId).UserChannelId, user.On(networkId).UserChannelKeys.Public, messageType, payload);

        private static void Broadcast(State state, Channel ch, string messageType, JObject payload) =>
            Tell(state, ch.NetworkId, ch.BroadcastId, ch.Keys.Public, messageType, payload);

        /// <summary>
        /// Publishes a server message on a channel: the app's class for the type, signed over its digest with the
        /// network's server key, its payload encrypted with a fresh key that the channel's public key encrypts.
        /// </summary>
        internal static void Tell(State state, string networkId, string channel, string publicKey, string messageType, JObject payload)
        {
            var type = LanveriaMessageTypeMapping.Mapping[messageType];
            ResponseMessageBase Build()
            {
                var message = (ResponseMessageBase)new JObject { ["payload"] = payload, ["m_type"] = messageType }.ToObject(type);
                if (message is ServerResponseMessage received)
                {
                    received.NameOfChannelReceivedOn = channel;
                }
                return message;
            }
            var digest = (string)type.GetProperty("SignatureDigest").GetValue(Build());
            payload["signature"] = LanveriaRsaEncryption.SignUsingPrivateKey(state.NetworkById(networkId).ServerKeys.Private, digest);
            state.Publish(channel, Replies.Encrypted(Build(), publicKey));
        }
    }
}

/*
 * Drives each channel family through the running core as xUnit tests, each on a fresh CoreFixture.
 * Server messages are written as single-quoted JSON, decoded, and handed to the forwarder. The
 * test then polls through CoreFixture.Until until the family's repository, data views and the
 * channel menu reflect them. The fake server's Reply is set in the constructor and replaced by
 * some tests before or during the flow. The channel menu is started first so that every later add
 * or rename reaches it. The last tests bypass the managers and publish on the bus or write
 * repositories directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.Channels;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Newtonsoft.Json;
using Xunit;
using ChangeOperation = Lanveria.Mobile.Mothership.Application.ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation;

namespace Lanveria.Tests
{
    /// <summary>
    /// Each channel family as the app runs it: server messages go through the forwarder onto the event bus,
    /// the family's manager stores the channel on the SQLite file, and the channel menu picks it up.
    /// </summary>
    public class CoreChannelTests : IDisposable
    {
        /// <summary>
        /// The same body answers every request whose path ends in "members": channel g1 with "me"
        /// as admin and "bob" as a plain member, the flags later checked by the group tests.
        /// </summary>
        private const string Members = "{'ok':true,'payload':{'cnl_id':'g1','user_ids':[{'user_id':'me','is_admin':true},{'user_id':'bob','is_admin':false}]}}";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own container, temp
        /// database folder and fake server, and Dispose tears them down afterwards.
        /// </summary>
        private readonly CoreFixture _core = new CoreFixture();
        /// <summary>
        /// This pair is spliced into each message at KEYS; the first test reads the stored key back
        /// and compares its private half with this one.
        /// </summary>
        private readonly RsaEncryptionKey _channelKeys = LanveriaRsaEncryption.CreateRsaKeyPair();
        /// <summary>
        /// Menu changes are raised from event-bus handlers on pool threads, so this list is only
        /// touched under its own lock, both here and in Changed.
        /// </summary>
        private readonly List<ChangeOperation> _changes = new List<ChangeOperation>();
        private readonly ChannelMenuManager _menu;

        public CoreChannelTests()
        {
            // The menu is started before any channel manager so that the add or create caused by
            // the first server message reaches the handler below.
            _menu = _core.Start<ChannelMenuManager>();
            _menu.OnChannelsChanged += e => { lock (_changes) _changes.AddRange(e.Changes.Select(c => c.Operation)); };
            // the group server: opening succeeds, member lists come back, anything else is unavailable
            _core.Api.Reply = (uri, body) => uri.AbsolutePath.EndsWith("members") ? Ok(Members)
                : uri.AbsolutePath.EndsWith(".open") ? Ok("{'ok':true}")
                : new RestResponse { StatusCode = HttpStatusCode.ServiceUnavailable };
        }

        public void Dispose() => _core.Dispose();

        /// <summary>
        /// Lets replies be written with single quotes. For example, {'ok':true} becomes
        /// {"ok":true}, and both the success flag and 200 are set, since callers may check either.
        /// </summary>
        private static RestResponse Ok(string json) => new RestResponse { IsSuccessStatusCode = true, StatusCode = HttpStatusCode.OK, Response = json.Replace('\'', '"') };

        /// <summary>Decodes a server message and forwards it as the receiver does; KEYS stands for the channel's key pair.</summary>
        private void Receive<T>(string json)
        {
            // The key text is inserted after the quote swap, so it stays exactly as
            // JsonConvert.ToString quoted and escaped it. For example, 'cnl_ack_id':'pm1ack',KEYS
            // becomes "cnl_ack_id":"pm1ack","cnl_enc_private_key":"…","cnl_enc_public_key":"…".
            json = json.Replace('\'', '"').Replace("KEYS", "\"cnl_enc_private_key\":" + JsonConvert.ToString(_channelKeys.PrivateKey)
                + ",\"cnl_enc_public_key\":" + JsonConvert.ToString(_channelKeys.PublicKey));
            // The message type is passed alongside the decoded object, and the test thread returns
            // at once; results are awaited afterwards by polling.
            _core.Get<ChannelMessageForwarder>().ForwardMessageAsEvent(typeof(T), json.DecodeMessage<T>());
        }

        /// <summary>
        /// Polls the menu for up to about five seconds and yields null if the channel never shows
        /// up, so a missing entry fails later as a null dereference rather than here.
        /// </summary>
        private ChannelMenuChannelModel MenuEntry(string serverChannelId) =>
            CoreFixture.Until(() => _menu.Channels.FirstOrDefault(n => n.ServerChannelId == serverChannelId), n => n != null);

        private bool Changed(ChangeOperation operation)
        {
            lock (_changes) return _changes.Contains(operation);
        }

        [Fact]
        public void PrivateMessageChannelOpenedOnServerIsStoredAndListed()
        {
            // Only this family's manager is started, so only private-message responses are acted
            // on in this test.
            _core.Start<PrivateMessageChannelManager>();

            // The counterparty is the user other than "me", so the repository below is looked up
            // by network and "bob".
            Receive<OpenPrivateMessageChannelResponseMessage>("{'payload':{'cnl_id':'pm1','net_id':'net1','user_id1':'bob','user_id2':'me','cnl_ack_id':'pm1ack',KEYS}}");

            var entry = MenuEntry("pm1");
            var stored = _core.Get<PrivateMessageChannelRepository>().Get(CoreFixture.NetworkId, "bob");
            Assert.Equal(PrivateMessageChannel.PrivateMessageChannelState.EstablishedAndInitialized, stored.State);
            // LocalCreationTimeToken equals TestApiClient.TimeToken because the fake client
            // answers the /time/0 request with exactly that number.
            Assert.Equal(("pm1", "pm1ack", CoreFixture.TestApiClient.TimeToken), (stored.ServerChannelId, stored.ServerAcknowledgementChannelId, stored.LocalCreationTimeToken));
            // The stored key is serialized; EncryptionKey.Read turns it back into an RSA key so
            // its private half can be compared.
            Assert.Equal(_channelKeys.PrivateKey, ((RsaEncryptionKey)EncryptionKey.Read(stored.EncryptionKey)).PrivateKey);
            Assert.Equal(stored.Id, entry.ChannelId);
            Assert.Equal("bob", entry.CounterPartyUserId);
            Assert.IsType<PrivateMessageChannel>(_core.Get<ChannelDataView>().GetByServerChannelId("pm1"));
            Assert.Equal(stored.Id, _core.Get<PrivateMessageChannelDataView>().GetByServerId("pm1").ChannelId);
            Assert.True(Changed(ChangeOperation.Add));
        }

        [Fact]
        public async Task PrivateGroupOpenedLocallyIsEstablishedByTheServerReplyAndAdminsFollowPromotions()
        {
            var manager = _core.Start<PrivateGroupChannelManager>();
            var repository = _core.Get<PrivateGroupChannelRepository>();
            var members = _core.Get<PrivateGroupChannelMemberRepository>();

            // This local open posts to a path ending ".open", which the constructor's reply
            // accepts, and the channel stays Pending until the server's reply message arrives.
            var opened = await manager.OpenPrivateGroupChannel(CoreFixture.NetworkId, "Ward round", "rounds", new List<string> { "me", "bob" }, new List<string> { "me" });
            Assert.Equal(PrivateGroupChannel.PrivateGroupChannelState.Pending, repository.GetById(opened.Channel.Id).State);

            // client_id carries the local channel id, so the reply completes the pending channel;
            // stored.Id must equal opened.Channel.Id rather than a new id.
            Receive<OpenPrivateGroupChannelResponseMessage>("{'payload':{'cnl_id':'g1','grp_name':'Ward round','net_id':'net1','topic':'rounds','client_id':'"
                + opened.Channel.Id + "','cnl_ack_id':'g1ack','cnl_brd_id':'g1brd',KEYS}}");

            var entry = MenuEntry("g1");
            var stored = repository.GetByServerId("g1");
            Assert.Equal(opened.Channel.Id, stored.Id);
            Assert.Equal(PrivateGroupChannel.PrivateGroupChannelState.EstablishedAndInitialized, stored.State);
            Assert.Equal(("g1ack", "g1brd"), (stored.ServerAcknowledgementChannelId, stored.ServerBroadcastChannelId));
            Assert.Equal(("Ward round", stored.Id), (entry.ChannelHeader, entry.ChannelId));
            Assert.Equal("Ward round", _core.Get<PrivateGroupChannelDataView>().GetByServerId("g1").GroupName);
            // These flags come from the Members reply fetched once the group is established.
            Assert.True(members.GetMember("g1", "me").IsAdmin);
            Assert.False(members.GetMember("g1", "bob").IsAdmin);
            Assert.True(Changed(ChangeOperation.Add));

            // a promoted member, known or not, reads back as admin; a demoted one no longer does
            Receive<PrivateGroupAdminPromotedResponseMessage>("{'payload':{'cnl_id':'g1','net_id':'net1','user_id':'bob'}}");
            // "cat" is not in the member list, so the promotion has to add a new member row rather
            // than update one.
            Receive<PrivateGroupAdminPromotedResponseMessage>("{'payload':{'cnl_id':'g1','net_id':'net1','user_id':'cat'}}");
            Receive<PrivateGroupAdminDemotedResponseMessage>("{'payload':{'cnl_id':'g1','net_id':'net1','user_id':'me'}}");
            // Admin ids are sorted and joined for a stable comparison; the expected "bob,cat"
            // means both promotions landed and the demotion of "me" took effect.
            var admins = CoreFixture.Until(() => string.Join(",", members.GetByServerId("g1").Where(n => n.IsAdmin).Select(n => n.UserId).OrderBy(n => n)), n => n == "bob,cat");
            Assert.Equal("bob,cat", admins);
            // me, bob and the newly added cat give three rows.
            Assert.Equal(3, members.GetByServerId("g1").Count);
        }

        [Fact]
        public void PrivateGroupOpenedByAnotherMemberIsStoredEvenWhenItsDetailsCannotBeFetched()
        {
            _core.Start<PrivateGroupChannelManager>();

            // client_id "elsewhere" matches no local channel, so this group arrives as one opened
            // by someone else.
            Receive<OpenPrivateGroupChannelResponseMessage>("{'payload':{'cnl_id':'g2','grp_name':'On call','net_id':'net1','topic':'t','client_id':'elsewhere','cnl_ack_id':'g2ack','cnl_brd_id':'g2brd',KEYS}}");

            Assert.Equal("On call", MenuEntry("g2").ChannelHeader);
            var stored = _core.Get<PrivateGroupChannelRepository>().GetByServerId("g2");
            // Unlike the locally opened group, this one stops at Established and is still listed
            // as awaiting initialization.
            Assert.Equal(PrivateGroupChannel.PrivateGroupChannelState.Established, stored.State);
            Assert.Contains(stored.Id, _core.Get<PrivateGroupChannelRepository>().GetChannelsAwaitingInitialization().Select(n => n.Id));
        }

        [Fact]
        public void PrivateGroupSavedAgainKeepsItsUnreadCount()
        {
            _core.Start<PrivateGroupChannelManager>();
            var repository = _core.Get<PrivateGroupChannelRepository>();
            Receive<OpenPrivateGroupChannelResponseMessage>("{'payload':{'cnl_id':'g3','grp_name':'Night','net_id':'net1','topic':'t','client_id':'elsewhere','cnl_ack_id':'g3ack','cnl_brd_id':'g3brd',KEYS}}");
            // The message is handled on another thread, so the row is polled for before its count
            // is changed.
            var stored = CoreFixture.Until(() => repository.GetByServerId("g3"), n => n != null);

            stored.SetReadCount(3);
            // After SaveAllFields, reading the row back by id must still give the count of 3 set
            // just before.
            repository.SaveAllFields(stored);

            Assert.Equal(3, repository.GetById(stored.Id).UnReadMessageCount);
        }

        [Fact]
        public async Task PatientCaseOpenedLocallyIsEstablishedByTheServerReplyAndAdminsFollowPromotions()
        {
            var manager = _core.Start<PatientGroupChannelManager>();
            var members = _core.Get<PatientGroupChannelMemberRepository>();

            var opened = await manager.OpenPatientGroupChannel(CoreFixture.NetworkId, "Jo Smith", "MRN 7", "bed 4", new List<string> { "me", "bob" }, new List<string> { "me" }, null);

            // detail is split at '|' into identifiers and details; for example, "MRN 7|bed 4"
            // gives "MRN 7" and "bed 4", as asserted below.
            Receive<OpenPatientGroupChannelResponseMessage>("{'payload':{'cnl_id':'g1','grp_name':'Jo Smith','net_id':'net1','detail':'MRN 7|bed 4','client_id':'"
                + opened.Channel.Id + "','cnl_ack_id':'g1ack','cnl_brd_id':'g1brd','first_message_timestamp':5,KEYS}}");

            var entry = MenuEntry("g1");
            var stored = _core.Get<PatientGroupChannelRepository>().GetByServerId("g1");
            Assert.Equal(opened.Channel.Id, stored.Id);
            Assert.Equal(PatientGroupChannel.PatientGroupChannelState.EstablishedAndInitialized, stored.State);
            Assert.Equal(("MRN 7", "bed 4"), (stored.PatientIdentifiers, stored.PatientDetails));
            Assert.Equal(("Jo Smith", stored.Id), (entry.ChannelHeader, entry.ChannelId));
            Assert.Equal("Jo Smith", _core.Get<PatientGroupChannelDataView>().GetByServerId("g1").PatientName);
            Assert.IsType<PatientGroupChannel>(_core.Get<ChannelDataView>().GetById(stored.Id));
            // Patient cases are expected to report Create, where private groups report Add.
            Assert.True(Changed(ChangeOperation.Create));

            Receive<PatientGroupAdminPromotedResponseMessage>("{'payload':{'cnl_id':'g1','net_id':'net1','user_id':'bob'}}");
            Assert.True(CoreFixture.Until(() => members.GetMember("g1", "bob").IsAdmin, n => n));
            // Promoting bob must leave the existing admin "me" unchanged.
            Assert.True(members.GetMember("g1", "me").IsAdmin);
        }

        [Fact]
        public async Task PatientCaseWhoseMembersCannotBeFetchedStaysAwaitingInitialization()
        {
            var manager = _core.Start<PatientGroupChannelManager>();
            var opened = await manager.OpenPatientGroupChannel(CoreFixture.NetworkId, "Jo Smith", "MRN 7", "bed 4", new List<string> { "me", "bob" }, new List<string> { "me" }, null);
            // the member list is refused while the case is being set up; the next fetch waits until that set-up is over
            var membersAsked = new ManualResetEventSlim();
            // Replaced only after the local open has returned, so that call was still answered by
            // the constructor's reply; from here, every non-member path gets 503.
            _core.Api.Reply = (uri, body) =>
            {
                if (!uri.AbsolutePath.EndsWith("members"))
                    return new RestResponse { StatusCode = HttpStatusCode.ServiceUnavailable };
                membersAsked.Set();
                return Ok("{'ok':false,'error':'unknown_channel'}");
            };

            Receive<OpenPatientGroupChannelResponseMessage>("{'payload':{'cnl_id':'g1','grp_name':'Jo Smith','net_id':'net1','detail':'MRN 7|bed 4','client_id':'"
                + opened.Channel.Id + "','cnl_ack_id':'g1ack','cnl_brd_id':'g1brd','first_message_timestamp':5,KEYS}}");
            // Blocks up to five seconds until the refused member fetch has been made, so the
            // explicit fetch below starts after it.
            Assert.True(membersAsked.Wait(5000));
            await manager.FetchAllGroupsFromServer(_core.Get<NetworkRepository>().Get(CoreFixture.NetworkId), _ => { });

            var repository = _core.Get<PatientGroupChannelRepository>();
            // Both the refused fetch and the later one leave the case at Established and still
            // awaiting initialization.
            Assert.Equal(PatientGroupChannel.PatientGroupChannelState.Established, repository.GetByServerId("g1").State);
            Assert.Contains(opened.Channel.Id, repository.GetChannelsAwaitingInitialization().Select(n => n.Id));
        }

        [Fact]
        public void PatientCaseWhoseDetailHasNoCaseDetailsIsStored()
        {
            _core.Start<PatientGroupChannelManager>();

            // The detail has no '|', so "MRN 8" becomes the identifiers and the details are stored
            // as an empty string, not null.
            Receive<OpenPatientGroupChannelResponseMessage>("{'payload':{'cnl_id':'g4','grp_name':'Al Day','net_id':'net1','detail':'MRN 8','client_id':'elsewhere','cnl_ack_id':'g4ack','cnl_brd_id':'g4brd',KEYS}}");

            var stored = CoreFixture.Until(() => _core.Get<PatientGroupChannelRepository>().GetByServerId("g4"), n => n != null);
            Assert.Equal(("Al Day", "MRN 8", ""), (stored.PatientName, stored.PatientIdentifiers, stored.PatientDetails));
        }

        [Fact]
        public void BroadcastGroupOpenedOnServerIsStoredOnceAndListed()
        {
            _core.Start<PublicGroupChannelManager>();
            var repository = _core.Get<PublicGroupChannelRepository>();

            Receive<OpenPublicGroupChannelResponseMessage>("{'payload':{'cnl_id':'b1','grp_name':'News','net_id':'net1','topic':'updates',KEYS}}");
            var entry = MenuEntry("b1");
            // The same cnl_id arrives again with a new name; this must rename the existing
            // channel, not store a second one.
            Receive<OpenPublicGroupChannelResponseMessage>("{'payload':{'cnl_id':'b1','grp_name':'All staff','net_id':'net1','topic':'updates',KEYS}}");

            CoreFixture.Until(() => repository.GetByServerId("b1").GroupName, n => n == "All staff");
            // Assert.Single fails on zero or two rows, proving the repeated open stored the
            // channel once under the id the menu already shows.
            Assert.Equal(entry.ChannelId, Assert.Single(repository.GetAll()).Id);
            Assert.Equal("updates", repository.Get(CoreFixture.NetworkId, "All staff").Topic);
            // The menu header is polled too, since the rename reaches the menu asynchronously.
            Assert.Equal("All staff", CoreFixture.Until(() => _menu.GetChannelById(entry.ChannelId, false).ChannelHeader, n => n == "All staff"));
            Assert.IsType<PublicGroupChannel>(_core.Get<ChannelDataView>().GetByServerChannelId("b1"));
        }

        /// <summary>A publisher that has each message on the server before it hands back: it reports it sent and waits until that is stored.</summary>
        private class AtOncePublisher : ChannelPublisherService
        {
            public void Start() { }
            public void Stop() { }
            public void PauseSending() { }
            public void ResumeSending() { }
            public void SendUnsentMessages() { }
            /// <summary>
            /// The enum overload casts its priority to int and forwards, so both overloads behave
            /// the same.
            /// </summary>
            public void QueueMessageForSending(string channelName, string message, string messageId, OutgoingMessagePriority priority) => QueueMessageForSending(channelName, message, messageId, (int)priority);

            public void QueueMessageForSending(string channelName, string message, string messageId, int priority)
            {
                // The sent event is published inside the queue call, before control returns to the
                // manager that asked for the send.
                Ioc.Get<EventBus>().Publish(new ChannelMessageSent { MessageId = messageId });
                // Until gives up after about five seconds and returns the last state without
                // failing, so this call can only delay, never throw.
                CoreFixture.Until(() => Ioc.Get<ChannelMessageDataView>().Get(messageId).State, state => state == ChannelMessageState.Sent);
            }
        }

        [Fact]
        public async Task TextAndMediaReportedSentBeforeTheirSendReturnsStaySent()
        {
            // Rebinding before ChannelManager is resolved makes the manager receive this publisher
            // instead of the container's default.
            Ioc.Kernel.Rebind<ChannelPublisherService>().ToConstant(new AtOncePublisher());
            _core.Start<PrivateMessageChannelManager>();
            Receive<OpenPrivateMessageChannelResponseMessage>("{'payload':{'cnl_id':'pm1','net_id':'net1','user_id1':'bob','user_id2':'me','cnl_ack_id':'pm1ack',KEYS}}");
            var channelId = MenuEntry("pm1").ChannelId;
            // The manager is started only after the private channel is listed, so channelId refers
            // to a stored channel.
            var manager = _core.Start<ChannelManager>();
            // the file store: upload addresses for the picture and its thumbnail, and each upload taken
            _core.Api.Reply = (uri, body) => uri.AbsolutePath.EndsWith("generate_url")
                ? Ok("{'ok':true,'payload':{'image_urls':[" + string.Join(",", new[] { "put", "get" }.SelectMany(m => new[] { "img-tn-1", "img-1" }.Select(f => "{'url':'https://files.test/" + f + "','http_method':'" + m + "'}"))) + "]}}")
                : Ok("{'ok':true}");

            var text = manager.SendTextMessage(channelId, "Bed 4", null, null);
            var media = await manager.SendMediaMessage(channelId, new byte[] { 1, 2, 3 }, new byte[] { 1 }, "ecg.png", "ECG", new MimeType("image/png", "png"));

            var stored = _core.Get<ChannelMessageDataView>();
            // Both messages must still read Sent after their send calls return, so a later write
            // must not overwrite the earlier Sent state.
            Assert.Equal((ChannelMessageState.Sent, ChannelMessageState.Sent), (stored.Get(text.Id).State, stored.Get(media.Id).State));
        }

        [Fact]
        public void InteractiveMessageDeletedByItsSenderIsStoredDeleted()
        {
            _core.Start<ChannelManager>();
            var messages = _core.Get<ChannelInteractiveMessageRepository>();
            // The message is stored as received in channel c1 (server g1) from bob, the same
            // sender the delete event names below.
            messages.Save(new ChannelInteractiveMessage("m1", "c1", "g1", "bob", "{}", DateTime.Now, DateTime.Now, ChannelMessageState.Received.ToString()));

            // Published straight onto the bus, bypassing the forwarder, to exercise only the
            // manager's delete handling.
            _core.Get<EventBus>().Publish(new ChannelDeleteMessageArrived { OriginalMessageId = "m1", ServerChannelId = "g1", SenderUserId = "bob" });

            Assert.True(CoreFixture.Until(() => messages.Get("m1").IsDeleted, n => n));
        }

        [Fact]
        public void OnlyTheUnsentMessagesOfAChannelAreGivenToSendAgain()
        {
            // No manager is started; only the repositories' unsent queries are under test.
            var texts = _core.Get<ChannelTextMessageRepository>();
            var contacts = _core.Get<ChannelContactSharingMessageRepository>();
            var media = _core.Get<ChannelMediaMessageSqlRepository>();
            // Ids are built from the state name. For example, "t" + Unsent gives "tUnsent", so
            // each repository holds one Sent and one Unsent message for channel c1.
            foreach (var state in new[] { ChannelMessageState.Sent, ChannelMessageState.Unsent })
            {
                texts.Save(new ChannelTextMessage("t" + state, "c1", "s1", "me", "Bed 4", DateTime.Now, DateTime.Now, state.ToString(), false, null, null, false));
                contacts.Save(new ChannelContactSharingMessage("k" + state, "c1", "s1", "me", null, DateTime.Now, DateTime.Now, state.ToString(), false));
                media.Save(new ChannelMediaMessage("p" + state, "c1", "s1", "me", DateTime.Now, DateTime.Now, state, "ecg.png", "ECG", 1));
            }

            // Assert.Single requires exactly one unsent message per kind, and its id must be the
            // Unsent one.
            Assert.Equal(("tUnsent", "kUnsent", "pUnsent"), (Assert.Single(texts.GetUnsent("c1")).Id, Assert.Single(contacts.GetUnsent("c1")).Id, Assert.Single(media.GetUnsent("c1")).Id));
        }
    }
}

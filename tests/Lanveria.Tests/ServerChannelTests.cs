/*
 * Drives the mobile core's channel managers against the in-process server replacement and checks
 * the results in two places: the phone's repositories and the server's State (published messages,
 * channels, files and pins). Tests switch between Ada's and Ben's phones with PhoneOf, which
 * rebuilds the container on that user's own database, so a repository read after a switch sees the
 * newly selected phone's data. Joins, deliveries and acknowledgements arrive asynchronously, so
 * most waits go through CoreFixture.Until, which polls a getter until a predicate holds. xUnit
 * shares one ServerFixture across the class, so server State builds up from test to test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Server;
using PubNubMessaging.Core;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>The jobs of the server replacement: two users, each on its own phone (container and database) in turn.</summary>
    public class ServerChannelTests : IClassFixture<ServerFixture>
    {
        private const string Network = "net-general";
        private const string Ada = "ada.mokoena@lanveria.test";
        private const string Ben = "ben.naidoo@lanveria.test";
        private readonly ServerFixture _fixture;
        /// <summary>
        /// Read through the fixture on every access; Published locks this object before reading its
        /// message log.
        /// </summary>
        private State State => _fixture.Server.State;

        public ServerChannelTests(ServerFixture fixture) => _fixture = fixture;

        /// <summary>Ada's phone opens a direct channel with Ben and waits until the server's join message established it.</summary>
        private async Task<PrivateMessageChannel> AdaOpensDirectChannel()
        {
            // Listening is on so the subscriber can deliver the server's join message, which is
            // what fills ServerChannelId.
            await _fixture.PhoneOf(Ada, true);
            // Arguments are the network, Ada's own user id and the other user's id.
            await Ioc.Get<PrivateMessageChannelManager>().OpenPrivateMessageChannel(Network, "user-ada", "user-ben");
            // The repository is keyed by the other user's id and gives null until the row exists,
            // hence the null-conditional predicate.
            return CoreFixture.Until(() => Ioc.Get<PrivateMessageChannelRepository>().Get(Network, "user-ben"), c => c?.ServerChannelId != null);
        }

        private List<string> Published(string channel, string type)
        {
            // Matches the type by a substring of the raw JSON, so it depends on the exact
            // "m_type":"..." spelling without spaces. ToList is called inside the lock, so callers
            // get a snapshot of the log.
            lock (State) return State.Messages.Where(m => m.Channel == channel && m.Message.Contains($"\"m_type\":\"{type}\"")).Select(m => m.Message).ToList();
        }

        [Fact]
        public async Task DirectChannelOpenedByOneIsSeenByTheOther()
        {
            var mine = await AdaOpensDirectChannel();
            Assert.NotNull(mine.ServerChannelId);

            // Ben needs no listening here: PhoneOf's sync fetches his direct channels from the
            // server.
            await _fixture.PhoneOf(Ben);
            // On Ben's phone the same channel is keyed by Ada's user id.
            var theirs = Ioc.Get<PrivateMessageChannelRepository>().Get(Network, "user-ada");
            // Both phones must agree on the message channel and the acknowledgement channel.
            Assert.Equal((mine.ServerChannelId, mine.ServerAcknowledgementChannelId), (theirs.ServerChannelId, theirs.ServerAcknowledgementChannelId));
        }

        /// <summary>Publishes as the PubNub SDK does, for the phone that is away from the container.</summary>
        private class AwayPublisher : ChannelPublisherService
        {
            /// <summary>
            /// Every lifecycle method is a no-op because nothing is queued; each message is
            /// published at once.
            /// </summary>
            public void Start() { }
            public void Stop() { }
            public void PauseSending() { }
            public void ResumeSending() { }
            public void SendUnsentMessages() { }
            /// <summary>
            /// Maps the enum overload onto the int overload with priority 0, and the int overload
            /// ignores priority.
            /// </summary>
            public void QueueMessageForSending(string channelName, string message, string messageId, OutgoingMessagePriority priority) => QueueMessageForSending(channelName, message, messageId, 0);
            /// <summary>
            /// Builds a new Pubnub client for each message. JSON encoding is off so the message
            /// string, already serialized by the message, is published unchanged; both callbacks
            /// are empty.
            /// </summary>
            public void QueueMessageForSending(string channelName, string message, string messageId, int priority) =>
                new Pubnub("pub-lanveria", "sub-lanveria", null, null, false) { EnableJsonEncodingForPublish = false }.Publish(channelName, message, _ => { }, _ => { });
        }

        [Fact]
        public async Task TextMessageArrivesThroughTheSubscribePollAndIsMarkedDeliveredAndRead()
        {
            var adaChannel = await AdaOpensDirectChannel();
            // Ben's phone listens, so the text can only reach it through the subscribe poll.
            var ben = await _fixture.PhoneOf(Ben, true);
            // Ben's copy of the channel, whose acknowledgement channel is checked below.
            var channel = Ioc.Get<PrivateMessageChannelRepository>().Get(Network, "user-ada");

            // Ada's phone, away from this container, sends the text with her own key
            var text = new ChannelTextMessage(Guid.NewGuid().ToString("N"), adaChannel.Id, adaChannel.ServerChannelId, "user-ada", "Bed 4 needs review", DateTime.UtcNow, DateTime.UtcNow, "Unsent", false, null, null, false);
            // Uses the channel key from Ada's earlier channel object and Ada's private key as the
            // server stores it, since Ada's container is gone.
            text.Send(new AwayPublisher(), adaChannel.EncryptionKey, State.UserById("user-ada").On(Network).UserChannelKeys.Private);

            var received = CoreFixture.Until(() => Ioc.Get<ChannelTextMessageRepository>().Get(text.Id), m => m != null);
            Assert.Equal("Bed 4 needs review", received.Content);
            // Marks the channel read on Ben's phone; this should publish a read notice on the
            // acknowledgement channel.
            Ioc.Get<ChannelManager>().ReadChannel(channel.Id);
            CoreFixture.Until(() => Published(channel.ServerAcknowledgementChannelId, "channel_messages_read").Count, n => n > 0);
            // Checked without waiting, so the delivery acknowledgement must have been published by
            // the time the read notice was seen.
            Assert.NotEmpty(Published(channel.ServerAcknowledgementChannelId, "channel_message_ack"));
        }

        [Fact]
        public async Task ADirectChannelHiddenByLeavingItShowsAgainWhenTheOtherWritesInIt()
        {
            var adaChannel = await AdaOpensDirectChannel();
            await _fixture.PhoneOf(Ben, true);
            var channel = Ioc.Get<PrivateMessageChannelRepository>().Get(Network, "user-ada");
            // Ben hides the channel on his phone only.
            Ioc.Get<PrivateMessageChannelManager>().HideChannel(Network, channel.Id);
            var menu = Ioc.Get<ChannelMenuManager>();
            // The menu is started before the query so GetChannelById has menu state to read.
            menu.Start();
            Assert.True(menu.GetChannelById(channel.Id, false).IsHidden);

            var text = new ChannelTextMessage(Guid.NewGuid().ToString("N"), adaChannel.Id, adaChannel.ServerChannelId, "user-ada", "Are you there?", DateTime.UtcNow, DateTime.UtcNow, "Unsent", false, null, null, false);
            text.Send(new AwayPublisher(), adaChannel.EncryptionKey, State.UserById("user-ada").On(Network).UserChannelKeys.Private);

            // Asserting on the value Until returns checks that the wait ended because the channel
            // became visible.
            Assert.False(CoreFixture.Until(() => menu.GetChannelById(channel.Id, false).IsHidden, hidden => !hidden));
            // The repository's Visible flag must be restored too, not only the menu entry.
            Assert.True(Ioc.Get<PrivateMessageChannelRepository>().Get(Network, "user-ada").Visible);
        }

        [Fact]
        public async Task MediaBytesRoundTripThroughTheFileStore()
        {
            var channel = await AdaOpensDirectChannel();
            // The byte cast wraps, giving 0..255 repeated across 5000 bytes, so the content is not
            // uniform; the first 100 bytes serve as the thumbnail.
            var image = Enumerable.Range(0, 5000).Select(i => (byte)i).ToArray();
            var sent = await Ioc.Get<ChannelManager>().SendMediaMessage(channel.Id, image, image.Take(100).ToArray(), "scan.png", "Scan", new MimeType("image/png", "png"));

            var media = Ioc.Get<SharedMediaRepository>().Get(sent.SharedMediaId);
            // The content URL carries an Expires query parameter.
            Assert.Contains("Expires=", media.ContentUrl);
            // Uri.Segments excludes the query string, so the last segment is the file's key in the
            // server store.
            var stored = State.Files[new Uri(media.ContentUrl).Segments.Last()];
            // Downloading through ApiClient must return exactly the bytes the server holds.
            Assert.Equal(stored, await Ioc.Get<ApiClient>().GetFile(media.ContentUrl));
            // The stored bytes may differ from the sent image and are only required to be no
            // shorter.
            Assert.True(stored.Length >= image.Length);
        }

        [Fact]
        public async Task PatientCaseIsOpenedRenamedFlaggedAndClosed()
        {
            await _fixture.PhoneOf(Ada, true);
            var cases = Ioc.Get<PatientGroupChannelManager>();
            // Arguments are the patient name, identifiers and details, then the member list, the
            // admin list and a null last argument.
            var opened = await cases.OpenPatientGroupChannel(Network, "J. Dube", "MRN 4471", "Chest pain", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null);
            Assert.True(opened.Success);
            var channel = CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetById(opened.Channel.Id), c => c?.ServerChannelId != null);
            var server = State.Channels.Single(c => c.Id == channel.ServerChannelId);
            // The server lists the given members followed by the admins, and joins identifiers and
            // details with '|'.
            Assert.Equal(("user-ben,user-ada", "user-ada", "MRN 4471|Chest pain"), (string.Join(",", server.Members), string.Join(",", server.Admins), server.Detail));

            // Passes the rename and detail endpoints explicitly, with a new name and unchanged
            // identifiers, details and HL7 data.
            Assert.True(await channel.UpdateFields(Ioc.Get<ApiClient>(), "https://api.carenet.example/api/patients.rename", "https://api.carenet.example/api/patients.set_detail",
                "Jabu Dube", channel.PatientIdentifiers, channel.PatientDetails, Ioc.Get<Lanveria.Mobile.Mothership.Domain.Security.SecurityContext>().ApiToken, channel.HL7Data));
            Assert.True(await channel.SubmitFlagChange(Ioc.Get<ApiClient>(), "https://api.carenet.example/api/patients.flag_case_priority", Ioc.Get<Lanveria.Mobile.Mothership.Domain.Security.SecurityContext>().ApiToken, PatientCasePriorityFlags.High));
            // Waits for the rename to reach the phone's repository before the server record is
            // compared.
            CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetById(channel.Id).PatientName, n => n == "Jabu Dube");
            // The server keeps the priority flag as the enum member's name.
            Assert.Equal(("Jabu Dube", PatientCasePriorityFlags.High.ToString()), (server.Name, server.PriorityFlag));

            Assert.True(await cases.CloseGroupAsync(channel.Id));
            // Closing must mark the server's channel record closed.
            Assert.True(server.Closed);
            await _fixture.PhoneOf(Ben);
            // Ben's freshly synced phone must hold no patient channel for the closed case.
            Assert.Null(Ioc.Get<PatientGroupChannelRepository>().GetByServerId(server.Id));
        }

        /// <summary>Ada opens a case with Ben, does what is given in it, archives it and reopens it.</summary>
        private async Task<PatientGroupChannel> AdaReopensACase(string name, Action<PatientGroupChannel> inTheCase = null)
        {
            await _fixture.PhoneOf(Ada, true);
            var cases = Ioc.Get<PatientGroupChannelManager>();
            var opened = await cases.OpenPatientGroupChannel(Network, name, "MRN 12", "Fever", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null);
            var channel = CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetById(opened.Channel.Id), c => c?.ServerChannelId != null);
            // Runs after the case is established and before it is closed, so anything sent here
            // belongs to the case's first life.
            inTheCase?.Invoke(channel);
            Assert.True(await cases.CloseGroupAsync(channel.Id));
            // Reopens under the same server channel id, and the returned channel is the pre-close
            // local object.
            Assert.True((await cases.ReopenExistingCase(Network, channel.ServerChannelId, name, "MRN 12", "Fever", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null)).Success);
            return channel;
        }

        [Fact]
        public async Task ACaseClosedAndReopenedWhileAPhoneWasAwayIsListedAgainAfterItsClose()
        {
            var channel = await AdaReopensACase("N. Zulu");

            // Ben's phone, off meanwhile, still holds the case; its catch-up gives the case's broadcasts (the close among them) after the reopening's join
            await _fixture.PhoneOf(Ben);
            var held = Ioc.Get<PatientGroupChannelRepository>().GetByServerId(channel.ServerChannelId);
            List<State.Published> missed;
            // Copies every message the server published on the case's broadcast channel, under the
            // lock.
            lock (State) missed = State.Messages.Where(m => m.Channel == held.ServerBroadcastChannelId).ToList();
            // Replays the copies, with their time tokens, as history instead of waiting for the
            // subscribe poll.
            Ioc.Get<ChannelMessageReceiver>().ReceiveHistory(held.ServerBroadcastChannelId, missed.Select(m => new PubNubMessage(m.Channel, m.Message, m.TimeToken)).ToList());

            // A listed-again case is a different local channel from the held one and is fully
            // established and initialized.
            Func<PatientGroupChannel, bool> listedAgain = c => c != null && c.Id != held.Id && c.State == PatientGroupChannel.PatientGroupChannelState.EstablishedAndInitialized;
            // Applies the predicate again to Until's result, so a wait that ended without it
            // holding fails the test.
            Assert.True(listedAgain(CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetByServerId(channel.ServerChannelId), listedAgain)));
        }

        [Fact]
        public async Task PrivateGroupIsOpenedWithAnAdminThatTheOtherMemberSees()
        {
            await _fixture.PhoneOf(Ada, true);
            // Ben is passed as a member and Ada as an admin.
            var opened = await Ioc.Get<PrivateGroupChannelManager>().OpenPrivateGroupChannel(Network, "Night shift", "Handover", new List<string> { "user-ben" }, new List<string> { "user-ada" });
            Assert.True(opened.Success);
            var serverId = CoreFixture.Until(() => Ioc.Get<PrivateGroupChannelRepository>().GetById(opened.Channel.Id)?.ServerChannelId, id => id != null);

            await _fixture.PhoneOf(Ben);
            var group = Ioc.Get<PrivateGroupChannelRepository>().GetByServerId(serverId);
            Assert.Equal("Night shift", group.GroupName);
            var members = Ioc.Get<PrivateGroupChannelMemberRepository>().GetByServerId(serverId);
            // Sorting by user id makes the comparison independent of the repository's order.
            Assert.Equal(new[] { ("user-ada", true), ("user-ben", false) }, members.Select(m => (m.UserId, m.IsAdmin)).OrderBy(m => m.UserId));
        }

        [Fact]
        public async Task HistoryReloadReturnsWhatWasSentWhileThePhoneWasAway()
        {
            await _fixture.PhoneOf(Ada, true);
            var cases = Ioc.Get<PatientGroupChannelManager>();
            var opened = await cases.OpenPatientGroupChannel(Network, "L. Khoza", "MRN 9", "Fall", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null);
            var channel = CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetById(opened.Channel.Id), c => c?.ServerChannelId != null);
            // SendTextMessage returns the message at once; publishing happens later, hence the
            // wait for exactly one text.
            var sent = Ioc.Get<ChannelManager>().SendTextMessage(channel.Id, "X-ray done", null, null);
            CoreFixture.Until(() => Published(channel.ServerChannelId, "channel_text_message").Count, n => n == 1);

            // Ben's phone is not listening, so the text can only arrive through
            // ReloadMessageHistory.
            await _fixture.PhoneOf(Ben);
            var theirs = Ioc.Get<PatientGroupChannelRepository>().GetByServerId(channel.ServerChannelId);
            Assert.True(await Ioc.Get<ChannelManager>().ReloadMessageHistory(theirs));
            Assert.Equal("X-ray done", CoreFixture.Until(() => Ioc.Get<ChannelTextMessageRepository>().Get(sent.Id), m => m != null)?.Content);
        }

        [Fact]
        public async Task AReopenedCaseGetsTheUsersOwnEarlierMessagesBackWithItsHistory()
        {
            ChannelTextMessage sent = null;
            // The callback captures the sent message so its id is known after the case is
            // reopened.
            var channel = await AdaReopensACase("T. Nkosi", c =>
            {
                sent = Ioc.Get<ChannelManager>().SendTextMessage(c.Id, "Bloods taken", null, null);
                CoreFixture.Until(() => Published(c.ServerChannelId, "channel_text_message").Count, n => n == 1);
            });
            // After the reopening, waits until the repository's record for that server id is
            // established and initialized.
            var reopened = CoreFixture.Until(() => Ioc.Get<PatientGroupChannelRepository>().GetByServerId(channel.ServerChannelId), c => c?.State == PatientGroupChannel.PatientGroupChannelState.EstablishedAndInitialized);
            // the history ChannelCommunicationService fetches for a channel when it is established
            Assert.True(await Ioc.Get<ChannelHistoryService>().Fetch(Ioc.Get<ActiveChannels>().BootstrapChannel(reopened)));

            var restored = CoreFixture.Until(() => Ioc.Get<ChannelTextMessageRepository>().Get(sent.Id), m => m != null);
            // The restored message must belong to the reopened local channel and be in the Sent
            // state.
            Assert.Equal((reopened.Id, ChannelMessageState.Sent), (restored?.ChannelId, restored?.State));
        }

        [Fact]
        public async Task AMessageDeletedForMeIsMarkedOnThisPhoneAloneAndNotPublished()
        {
            var channel = await AdaOpensDirectChannel();
            var manager = Ioc.Get<ChannelManager>();
            var sent = manager.SendTextMessage(channel.Id, "Wrong bed", null, null);
            CoreFixture.Until(() => Published(channel.ServerChannelId, "channel_text_message").Count, n => n == 1);

            // With false as the last argument, the message is expected to be marked deleted
            // locally, with no channel_delete_message published.
            Assert.True(manager.DeleteMessage(channel.Id, sent.Id, false));
            Assert.True(CoreFixture.Until(() => Ioc.Get<ChannelTextMessageRepository>().Get(sent.Id), m => m.IsDeleted).IsDeleted);
            Assert.Empty(Published(channel.ServerChannelId, "channel_delete_message"));
        }

        [Fact]
        public async Task MediaIsPinnedAndUnpinned()
        {
            var channel = await AdaOpensDirectChannel();
            var manager = Ioc.Get<ChannelManager>();
            // Sends a three-byte image with a one-byte thumbnail.
            var sent = await manager.SendMediaMessage(channel.Id, new byte[] { 1, 2, 3 }, new byte[] { 1 }, "ecg.png", "ECG", new MimeType("image/png", "png"));
            var media = Ioc.Get<SharedMediaRepository>().Get(sent.SharedMediaId);

            // The pin ties together the message id, the local channel id, the caption and the
            // shared media id.
            var pin = new PinnedMedia(sent.Id, channel.Id, "ECG", media.Id);
            Assert.NotNull(await manager.SendPinnedMediaMessage(pin, media, channel.Id, "ECG"));
            // Single needs exactly one server pin captioned ECG across the class's tests, and it
            // must name the server channel id.
            Assert.Equal(channel.ServerChannelId, State.Pins.Single(p => p.Request["caption"]?.ToString() == "ECG").ChannelId);

            Assert.True(await manager.SendUnpinnedImageRemovedMessageAsync(channel.Id, pin));
            // After unpinning, no pin may remain for that server channel.
            Assert.DoesNotContain(State.Pins, p => p.ChannelId == channel.ServerChannelId);
        }
    }
}

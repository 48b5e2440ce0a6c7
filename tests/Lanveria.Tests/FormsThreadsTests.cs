/*
 * Checks how chat messages and thread rows become displayed text, and how the forward and chat
 * view models keep their lists. Build runs a text message through a MessageController for a
 * one-to-one thread whose only known member is u2. Shown joins the resulting spans into one string
 * for comparison. The later tests start a CoreFixture, take repositories, managers and the event
 * bus from it, save data or publish events, and then read the view models. CoreFixture.Until polls
 * until a change driven by an event has landed, and the tests that build view models set
 * Device.PlatformServices first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.Threads;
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
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Xamarin.Forms;
using Xunit;

namespace Lanveria.Tests
{
    public class FormsThreadsTests
    {
        /// <summary>
        /// Builds the displayed model of message m1 from u2 in private channel c1. content is the
        /// raw text and formattedContent its tagged form; either may be null.
        /// </summary>
        private static MessageModel Build(string content, string formattedContent)
        {
            // ChannelMembers is the list that mention ids are looked up in. An id that is not in
            // it, such as u9 in the first test, is expected to show as @Unknown.
            var controller = new MessageController("home") { ChannelMembers = new ObservableCollection<UserModel> { new UserModel("u2", "Jane", "Doe") } };
            var thread = new ThreadModel(new PrivateMessageChannel("c1", "n1", "home", "u2", true), null, "Jane Doe");
            var message = new ChannelTextMessage("m1", "c1", "s1", "u2", content, DateTime.Now, DateTime.Now, "Sent", false, formattedContent, null, false);
            return controller.BuildMessage(thread, message, "Jane Doe", false, false);
        }

        /// <summary>
        /// FormattedMessageText is null for text without mentions, as
        /// Text_without_mentions_stays_plain asserts, so calling this helper on such a message
        /// would throw a NullReferenceException.
        /// </summary>
        private static string Shown(MessageModel model) => string.Concat(model.FormattedMessageText.Spans.Select(s => s.Text));

        [Fact]
        public void Formatted_mentions_show_member_names_and_unknown_users()
        {
            // The formatted content holds two tags: u2, who is a member, and u9, who is not. The
            // expected text shows that the formatted form replaces the raw tagged content rather
            // than being added to it.
            var model = Build("[@u2||Jane Doe] hi", "<Uu2> hi <Uu9>");

            Assert.Equal("@Jane Doe hi @Unknown", Shown(model));
            // The first span is the mention of u2, which the test expects to be blue.
            Assert.Equal(Color.Blue, model.FormattedMessageText.Spans[0].TextColor);
        }

        [Fact]
        public void A_single_tagged_mention_without_formatted_content_is_formatted()
        {
            // With no formatted content, the raw [@id||name] tag is itself turned into a mention.
            // The result matches the first test without the unknown user.
            Assert.Equal("@Jane Doe hi", Shown(Build("[@u2||Jane Doe] hi", null)));
        }

        [Fact]
        public void Text_without_mentions_stays_plain()
        {
            // Without any tag, no formatted text is built at all, and MessageText keeps the
            // content unchanged.
            var model = Build("hello there", null);

            Assert.Null(model.FormattedMessageText);
            Assert.Equal("hello there", model.MessageText);
        }

        [Fact]
        public void The_thread_list_shows_the_last_message_as_its_chat_does_and_again_once_it_is_deleted()
        {
            using var core = new CoreFixture();
            // bob must be both a network user and a member of g1 so that the <Ubob> tag resolves
            // to his full name in the thread row.
            core.Get<NetworkUserRepository>().Save(new NetworkUser(0, CoreFixture.NetworkId, "bob", "Bob", "Ndlovu", null, null, null, null, null, false));
            core.Get<PrivateGroupChannelMemberRepository>().AddMember("g1", "bob", false);
            var group = new PrivateGroupChannel("c1", CoreFixture.NetworkId, "g1") { LastMessageId = "m1", LastMessageType = 1 };
            core.Get<PrivateGroupChannelRepository>().SaveAllFields(group);
            // Both saves run before the menu starts, so the menu's single channel already names m1
            // as its last message.
            core.Get<PrivateGroupChannelRepository>().UpdateLastMessageReceived(group);
            var message = new ChannelTextMessage("m1", "c1", "g1", CoreFixture.UserId, "[@bob||Bob Ndlovu] can you cover bay 3", DateTime.Now, DateTime.Now, "Sent", false, "<Ubob> can you cover bay 3", null, false);
            var updated = false;
            var menu = core.Start<ChannelMenuManager>();
            // Only a change reported as MessageUpdate sets the flag. The |= keeps it true if a
            // later event carries other kinds of change.
            menu.OnChannelsChanged += e => updated |= e.Changes.Any(c => c.Operation == ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.MessageUpdate);

            // The row is built from the same message instance that is marked deleted below.
            var thread = new ThreadModel(menu.Channels.Single(), message, "Ann Lee", null, Color.Default);
            Assert.Equal("@Bob Ndlovu can you cover bay 3", thread.LastMessageText);

            // deleted for everyone: the menu reports the thread's message changed, which then reads as deleted
            message.MarkDeleted();
            // The delete event on the bus is what drives the menu. Until waits for the
            // MessageUpdate report, and Assert.True fails if none comes within the wait.
            core.Get<EventBus>().Publish(new ChannelDeleteMessageReceived("m1", "g1", CoreFixture.UserId, DateTime.Now, DateTime.Now));
            Assert.True(CoreFixture.Until(() => updated, u => u));
            // UpdateDetails rebuilds the row's text from the message passed in, which now reads as
            // deleted.
            thread.UpdateDetails(menu.Channels.Single(), message, "Ann Lee", null, Color.Default);
            Assert.Equal("This message has been deleted", thread.LastMessageText);

            // a media's caption, a contact card's name and a form's name, as the chat shows them
            thread.UpdateDetails(menu.Channels.Single(), new ChannelMediaMessage("m2", "c1", "g1", CoreFixture.UserId, DateTime.Now, DateTime.Now, ChannelMessageState.Sent, "xray.png", "Chest X-ray", 0), "Ann Lee", null, Color.Default);
            Assert.Equal("Chest X-ray", thread.LastMessageText);
            thread.UpdateDetails(menu.Channels.Single(), new ChannelContactSharingMessage("m3", "c1", "g1", CoreFixture.UserId, "{\"fn\":\"Lindiwe\",\"ln\":\"Dube\"}", DateTime.Now, DateTime.Now, "Sent", false), "Ann Lee", null, Color.Default);
            Assert.Equal("Lindiwe Dube", thread.LastMessageText);
            thread.UpdateDetails(menu.Channels.Single(), new ChannelInteractiveMessage("m4", "c1", "g1", CoreFixture.UserId, "[{\"text\":\"Patient feedback\",\"buttons\":[{\"url\":\"https://forms.example/f\"}]}]", DateTime.Now, DateTime.Now, "Sent"), "Ann Lee", null, Color.Default);
            Assert.Equal("Patient feedback", thread.LastMessageText);
        }

        /// <summary>
        /// Narrowing the search and then clearing it rebuilds ThreadLists. The test expects c2,
        /// picked before the search, to be the only thread still flagged IsSelected afterwards.
        /// </summary>
        [Fact]
        public void ThreadsPickedToForwardToStayPickedAfterASearch()
        {
            using var core = new CoreFixture();
            // The view models use Xamarin.Forms Device services, so the Android implementation is
            // set before anything is built.
            Device.PlatformServices = new Xamarin.Forms.Platform.Android.AndroidPlatformServices();
            core.Get<PrivateGroupChannelRepository>().SaveAllFields(new PrivateGroupChannel("c2", CoreFixture.NetworkId, "Ward A", "t"));
            core.Get<PrivateGroupChannelRepository>().SaveAllFields(new PrivateGroupChannel("c3", CoreFixture.NetworkId, "Ward B", "t"));
            var menu = core.Start<ChannelMenuManager>();
            var forward = new ForwardMessageViewModel(core.Get<EventBus>(), menu, core.Get<ChannelManager>(), Build("hello", null), core.Get<ChannelDataView>());

            forward.SelectedThread = forward.ThreadLists.Single(t => t.ChannelId == "c2");
            forward.SearchText = "Ward B";
            forward.SearchText = "";

            Assert.Equal(new[] { "c2" }, forward.ThreadLists.Where(t => t.IsSelected).Select(t => t.ChannelId));
        }

        /// <summary>
        /// Opens the chat view model on private channel c1 between the fixture user and u2, with
        /// three dependencies passed as null.
        /// </summary>
        private static ChatViewModel OpenChat(CoreFixture core) => new ChatViewModel(core.Get<EventBus>(), core.Get<ChannelManager>(), core.Get<ChannelDataView>(), core.Get<ChannelMessageDataView>(),
            core.Get<NetworkUserManager>(), core.Get<SecurityContext>(), core.Get<ChannelMediaMessageRepository>(), core.Get<AppConfigRepository>(),
            null, core.Get<FormsManager>(), core.Get<DirectoryManager>(), core.Get<ChannelMenuManager>(),
            new ThreadModel(new PrivateMessageChannel("c1", CoreFixture.NetworkId, CoreFixture.UserId, "u2", true), null, "Jane Doe"), false,
            core.Get<PatientGroupChannelRepository>(), core.Get<ChecklistManager>(), null);

        [Fact]
        public async Task AMessageShownWhileTheHistoryLoadsStaysInTheChat()
        {
            using var core = new CoreFixture();
            Device.PlatformServices = new Xamarin.Forms.Platform.Android.AndroidPlatformServices();
            var chat = OpenChat(core);
            // as the chat's handler adds the bot's greeting when it is stored after the history was read
            chat.Messages.Add(Build("You are talking to Jane Doe", null));

            // Build gave the added model the id m1. The test expects exactly one entry afterwards,
            // with that id, whatever the load read.
            await chat.LoadMessages();

            Assert.Equal(new[] { "m1" }, chat.Messages.Select(m => m.Id));
        }

        [Fact]
        public async Task MessagesLoadedOnScrollSkipThoseTheHistoryAlreadyShows()
        {
            using var core = new CoreFixture();
            Device.PlatformServices = new Xamarin.Forms.Platform.Android.AndroidPlatformServices();
            var texts = core.Get<ChannelTextMessageRepository>();
            var start = DateTime.Now.AddHours(-1);
            // Each message's text equals its id, and both timestamps are start plus the given
            // seconds, so the order follows the seconds. This makes h, at -1, older than m0.
            ChannelTextMessage Text(string id, int second) => new ChannelTextMessage(id, "c1", "s1", "u2", id, start.AddSeconds(second), start.AddSeconds(second), "Read", false, null, null, false);
            // a page and one more: the chat opens on the latest 200 and the scroll has one left to load
            for (var i = 0; i <= 200; i++)
            {
                // i runs from 0 to 200 inclusive, which saves 201 messages, with m200 the newest.
                texts.Save(Text("m" + i, i));
            }
            var chat = OpenChat(core);
            await chat.LoadMessages();

            // an older message reaches the open chat with the history (as when a reopened case's history comes while the chat opens)
            texts.Save(Text("h", -1));
            // h is both saved and published. The wait below shows that the chat adds h from this
            // event, giving 201 entries: 200 loaded plus h.
            core.Get<EventBus>().Publish(new ChannelHistoryMessagesReceived(new List<ChannelMessageReceived>
            {
                new ChannelTextMessageReceived(CoreFixture.NetworkId, "c1", "h", "u2", "h", start.AddSeconds(-1), ChannelMessageState.Received, null, null, false)
            }, "c1"));
            CoreFixture.Until(() => chat.Messages.Count, n => n == 201);
            // Loading earlier should then bring in only m0. The list ends with its oldest entries,
            // so reversed, its last three are expected to be h, m0 and m1, with no second h among
            // them.
            chat.LoadEarlierMessagesCommand.Execute(null);
            CoreFixture.Until(() => chat.Messages.Any(m => m.Id == "m0"), found => found);

            Assert.Equal(new[] { "h", "m0", "m1" }, chat.Messages.Reverse().Take(3).Select(m => m.Id));
        }
    }
}

/*
 * More device tests in the same partial class, sharing its phone, server and login helpers, this
 * time covering the thread list, mentions, search, the care space filter and direct messages.
 * Tests that need a sender log a second phone in through LogInOther and dispose it with using at
 * the end of the test. The care space test edits the server state before LogIn, so the extra
 * network and its channel are already there when the phone signs in. Assertions match lines of the
 * screen text, with regular expressions wherever a time of day varies.
 */
using System;
using System.Linq;
using Lanveria.Server;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>On the device: the thread list, its filters, mentions, search, the care space filter and a direct message.</summary>
    public partial class DeviceTests
    {
        /// <summary>
        /// The second user's login address, passed to LogInOther.
        /// </summary>
        private const string BenEmail = "ben.naidoo@lanveria.test";

        /// <summary>Ben starts a direct message with Ada from his user list and sends the text.</summary>
        private static void BenSendsToAda(OtherPhone ben, string text)
        {
            // Each step waits for the screen it needs, first for the user row (the trailing " |"
            // matches the list item line) and then for the open chat.
            ben.Run("tap icon-f419");
            ben.Run("tap Private Message");
            ben.Until("Ada Mokoena |");
            ben.Run("tap Ada Mokoena");
            ben.Until("You are talking to Ada Mokoena");
            ben.Run($"type messageEditor {text}");
            ben.Run("tap cameraLabel");
            // The message counts as sent once a line ending in "| " plus the text shows on the
            // sender's own chat.
            ben.Until($"| {text}");
        }

        [Fact]
        public void TheThreadListFiltersByKindAndCountsUnreadMessages()
        {
            LogIn();
            using var ben = LogInOther(BenEmail);
            BenSendsToAda(ben, "hello Ada");

            // The message reaches the main phone through the server at some later point, so Until
            // polls for it.
            var all = Until("hello Ada");
            // The row carries an icon, an unread count of 1, the sender's name, a two-digit HH:mm
            // time and the last message text.
            Assert.Matches(@"item: icon-f368 \| 1 \| Ben Naidoo \| \d\d:\d\d \| hello Ada", all);
            Assert.Matches(@"item: icon-f848 \| Hospital notices \| \d\d:\d\d", all);
            // Each filter tap returns the refreshed screen: Group keeps only the group thread,
            // Private only the direct one, and Patient shows the empty-list text because no
            // patient thread exists.
            var groups = _phone.Run("tap Group");
            Assert.Contains("Hospital notices", groups);
            Assert.DoesNotContain("Ben Naidoo", groups);
            var direct = _phone.Run("tap Private");
            Assert.Contains("Ben Naidoo", direct);
            Assert.DoesNotContain("Hospital notices", direct);
            Assert.Contains("No threads found", _phone.Run("tap Patient"));
        }

        [Fact]
        public void TheHomeTabShowsAMentionAndOpensItsMessage()
        {
            LogIn();
            using var ben = LogInOther(BenEmail);
            // The text opens with "@" and the user's name written without a space, and that is
            // what makes it show on the home tab as a mention.
            BenSendsToAda(ben, "@AdaMokoena please see bed 4");

            _phone.Run("tap Home");
            Until("please see bed 4");
            // Tapping the mention's text opens the chat it came from, with the sender shown as its
            // label.
            _phone.Run("tap please see bed 4");

            var chat = Until("== ChatView");
            Assert.Contains("label: Ben Naidoo", chat);
            Assert.Contains("please see bed 4", chat);
        }

        [Fact]
        public void SearchFindsUsersAndThreadsAndOpensAThread()
        {
            LogIn();
            _phone.Run("tap icon-f349");
            // The single letter "o" occurs in both expected user names and in the notices thread,
            // so one query lists users and threads together.
            _phone.Run("type searchBar o");

            var found = Until("Hospital notices");
            Assert.Contains("Ben Naidoo", found);
            Assert.Contains("Cara Botha", found);
            _phone.Run("tap Hospital notices");
            Assert.Contains("label: Hospital notices", Until("== ChatView"));
        }

        [Fact]
        public void TheCareSpaceFilterShowsOnlyThatCareSpacesThreads()
        {
            var state = _server.State;
            // The new network reuses the general network's branding image under its own file name,
            // so a branding file exists for it too.
            state.Networks.Add(new State.Network { Id = "net-north", Name = "Northside Clinic", BrandingRevision = 1, ServerKeys = State.KeyPair.Create() });
            state.Files["branding-net-north.png"] = state.Files["branding-net-general.png"];
            var ada = state.UserByEmail(Email);
            // The membership gives the main user access to the new network, with fresh ids and key
            // pairs for its user and sync channels.
            ada.Memberships.Add(new State.Membership
            {
                NetworkId = "net-north", Permissions = 254, AccessToken = Guid.NewGuid().ToString("N"),
                UserChannelId = "usr." + Guid.NewGuid().ToString("N"), UserChannelKeys = State.KeyPair.Create(),
                SyncChannelId = "srv." + Guid.NewGuid().ToString("N"), SyncChannelKeys = State.KeyPair.Create()
            });
            // This channel belongs only to the new network, with the user as its one member, so
            // it's the thread the filter has to keep.
            var clinic = new State.Channel { Id = "brd." + Guid.NewGuid().ToString("N"), NetworkId = "net-north", Name = "Clinic notices", Topic = "News", Keys = State.KeyPair.Create() };
            clinic.Members.Add(ada.Id);
            state.Channels.Add(clinic);
            LogIn();
            // Waiting for this thread shows that the phone picked up the extra network when it
            // signed in.
            Until("Clinic notices");

            // Opens the filter, picks the new network and applies it; the returned screen carries
            // the filter banner.
            _phone.Run("tap icon-f236");
            _phone.Run("tap Northside Clinic");
            var filtered = _phone.Run("tap icon-f12c");

            Assert.Contains("FILTER ACTIVE", filtered);
            Assert.Contains("Clinic notices", filtered);
            Assert.DoesNotContain("Hospital notices", filtered);
        }

        [Fact]
        public void ADirectMessageStartedFromTheUserListIsHiddenAgain()
        {
            LogIn();
            // A direct message is opened with the third user but nothing is sent, and then the
            // thread is left.
            _phone.Run("tap icon-f419");
            _phone.Run("tap Private Message");
            Until("Cara Botha |");
            _phone.Run("tap Cara Botha");
            Until("You are talking to Cara Botha");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Leave Thread");

            var list = Until("== MessagesView");
            Assert.Contains("Hospital notices", list);
            Assert.DoesNotContain("Cara Botha", list);
            // The p2p channel still exists on the server with the third user as a member, so
            // leaving only hid it on the device.
            Assert.Contains(_server.State.Channels, ch => ch.Kind == "p2p" && ch.Members.Contains("user-cara"));
        }
    }
}

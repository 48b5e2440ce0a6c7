/*
 * Runs chat actions in direct-message threads on a simulated phone and checks the screen and the
 * messages the server records. OpenDirectMessage starts a thread, SendText sends a line and waits
 * for its row, and Published counts recorded messages under a lock on the server state. The last
 * test stops the phone, has a second phone reply, and starts a fresh phone to read the reply.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using LanveriaDevice;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>In a chat: delete, forward, share a contact card, load earlier messages, reload history after the phone was away.</summary>
    public partial class DeviceTests
    {
        /// <summary>From the Messages tab: a new direct message with the user, its chat open.</summary>
        private void OpenDirectMessage(string name)
        {
            _phone.Run("tap icon-f419");
            _phone.Run("tap Private Message");
            _phone.Run($"tap {name}");
            Until($"You are talking to {name}");
        }

        /// <summary>How many messages the server has had published that match.</summary>
        private int Published(System.Func<Lanveria.Server.State.Published, bool> match)
        {
            // Counting under the lock keeps other code holding that lock from changing the list
            // mid-count.
            lock (_server.State)
            {
                return _server.State.Messages.Count(match);
            }
        }

        private void SendText(string text)
        {
            _phone.Run($"type messageEditor {text}");
            _phone.Run("tap cameraLabel");
            Until($"| {text} |");
        }

        [Fact]
        public void AMessageDeletedForEveryoneShowsAsDeletedAndIsPublished()
        {
            LogIn();
            OpenDirectMessage("Ben Naidoo");
            SendText("wrong patient");

            _phone.Run("hold wrong patient");
            Until("item: icon-f1c0 | Delete Message for Everyone");
            _phone.Run("tap Delete Message for Everyone");

            var screen = Until("This message has been deleted");
            Assert.DoesNotContain("wrong patient", screen);
            // Exactly one message on a p2p. channel matches the text the filter looks for, so the
            // delete reached the server once.
            Assert.Equal(1, Published(m => m.Channel.StartsWith("p2p.") && m.Message.Contains("omid")));
        }

        [Fact]
        public void AMessageForwardedToAnotherThreadShowsThere()
        {
            LogIn();
            // Opening the second user's thread first and going back gives the forward a thread to
            // pick.
            OpenDirectMessage("Cara Botha");
            _phone.Run("back");
            OpenDirectMessage("Ben Naidoo");
            SendText("bed 4 needs review");

            _phone.Run("hold bed 4 needs review");
            Until("item: icon-f496 | Forward");
            _phone.Run("tap Forward");
            Until("== ForwardMessageView");
            _phone.Run("tap Cara Botha");
            _phone.Run("tap icon-f12c");

            Until("You are talking to Cara Botha");
            // Only the text before the first line starting a new view header is kept, so both
            // checks apply to the chat on top.
            var chat = Until("| bed 4 needs review |").Split("\n== ")[0];
            Assert.Contains("You are talking to Cara Botha", chat);
            Assert.Contains("| bed 4 needs review |", chat);
        }

        [Fact]
        public void AContactCardFromTheAddressBookIsSharedInTheChat()
        {
            var home = System.Environment.GetEnvironmentVariable("HOME");
            Directory.CreateDirectory(Path.Combine(home, ".lanveria"));
            // A one-contact address book is written under HOME before login.
            File.WriteAllText(Path.Combine(home, ".lanveria", "contacts.json"),
                "[{\"Id\":\"c1\",\"GivenName\":\"Dana\",\"FamilyName\":\"Pillay\",\"Phones\":[{\"PhoneNumber\":\"+27821239999\"}],\"Emails\":[{\"EmailAddress\":\"dana@example.test\"}]}]");
            LogIn();
            OpenDirectMessage("Ben Naidoo");

            // The name is queued before the attachment is tapped, so it is waiting when the
            // contact pick is asked for.
            Xamarin.Essentials.Contacts.Queued.Enqueue("Dana Pillay");
            _phone.Run("tap attachmentLabel");
            _phone.Run("tap attachmentGrid icon-f004");
            Until("ContactSharingDetailSelectionView");
            _phone.Run("tap +27821239999");
            _phone.Run("tap icon-f12c");

            Assert.Contains("item: Ada Mokoena | ", Until("| Dana Pillay |"));
        }

        [Fact]
        public void EarlierMessagesLoadWhenTheChatIsScrolledUp()
        {
            LogIn();
            OpenDirectMessage("Ben Naidoo");
            var channel = Ioc.Get<PrivateMessageChannelRepository>().GetAll().Single();
            // Sends 205 notes with three-digit numbers, note 001 to note 205, through the channel
            // manager; after reopening, the newest shows but note 001 needs the scroll.
            for (var i = 1; i <= 205; i++)
            {
                Ioc.Get<ChannelManager>().SendTextMessage(channel.Id, $"note {i:000}", null, null);
            }
            _phone.Run("back");
            _phone.Run("tap Ben Naidoo");
            Until("| note 205 |");
            Assert.DoesNotContain("| note 001 |", _phone.Screen());

            _phone.Run("scroll");

            Until("| note 001 |");
        }

        [Fact]
        public void MessagesSentWhileThePhoneWasStoppedShowAfterARestart()
        {
            LogIn();
            OpenDirectMessage("Ben Naidoo");
            SendText("are you on the ward");
            _phone.Stop();

            using (var ben = LogInOther("ben.naidoo@lanveria.test"))
            {
                ben.Until("Ada Mokoena");
                ben.Run("tap Ada Mokoena");
                ben.Until("messageEditor");
                ben.Run("type messageEditor yes bay 2");
                ben.Run("tap cameraLabel");
                ben.Until("| yes bay 2 |");
                // Polls up to 60 times at 500 ms, at most 30 seconds, until the server has two
                // direct messages, the first user's and the reply, before the second phone is
                // disposed.
                for (var i = 0; i < 60 && Published(m => m.Channel.StartsWith("p2p.")) < 2; i++)
                {
                    Thread.Sleep(500);
                }
            }

            // A new phone is built and started, and must fetch the reply it missed while stopped.
            _phone = new Phone();
            _phone.Start();
            Until("tab: Chats *");
            _phone.Run("tap Ben Naidoo");

            Assert.Contains("item: Ben Naidoo | ", Until("| yes bay 2"));
        }
    }
}

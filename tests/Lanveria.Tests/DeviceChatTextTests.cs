/*
 * Checks text messaging in group and broadcast chats on a simulated phone against what the server
 * records. NightShift seeds a two-member group before login, Send types and sends without waiting,
 * and Eventually polls a condition while the phone runs, usually over Published, which counts one
 * channel's server messages. One test wraps the chat manager's private publisher so each send
 * blocks until stored as sent; another points the phone at a closed port so a send fails and can
 * be resent.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Server;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>In a chat: a text, a reply, a mention, the other phone's message, read receipts, a resend, mute, a broadcast post.</summary>
    public partial class DeviceTests
    {
        /// <summary>A private group "Night shift" of Ada (its admin) and Ben on the server, before a phone syncs.</summary>
        private State.Channel NightShift()
        {
            // The id is grp. plus a fresh GUID, so each test gets its own group; it is added under
            // the server-state lock.
            var group = new State.Channel { Id = "grp." + Guid.NewGuid().ToString("N"), NetworkId = "net-general", Name = "Night shift", Keys = State.KeyPair.Create(), CreatedTimeToken = _server.State.LastTimeToken };
            group.Members.AddRange(new[] { "user-ada", "user-ben" });
            group.Admins.Add("user-ada");
            lock (_server.State)
            {
                _server.State.Channels.Add(group);
            }
            return group;
        }

        private void Send(string text)
        {
            _phone.Run($"type messageEditor {text}");
            _phone.Run("tap cameraLabel");
        }

        private int Published(State.Channel channel)
        {
            lock (_server.State)
            {
                // Matches by channel id, so other channels' messages are not counted.
                return _server.State.Messages.Count(m => m.Channel == channel.Id);
            }
        }

        /// <summary>Whether the condition holds within a minute, the phone running meanwhile.</summary>
        private bool Eventually(Func<bool> condition)
        {
            // Each round runs the phone's half-second wait, up to 120 rounds; the final call
            // re-checks, so a condition that turns true in the last round still returns true.
            for (var i = 0; i < 120 && !condition(); i++)
            {
                _phone.Run("wait 0.5");
            }
            return condition();
        }

        [Fact]
        public void ATextTypedInAChatIsShownAndPublished()
        {
            var group = NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            Send("Hello Ben");

            Assert.Contains("item: Ada Mokoena | Today", Until("Hello Ben"));
            Assert.True(Eventually(() => Published(group) == 1));
        }

        /// <summary>The phone's publisher, returning only once the server has the message and the phone has stored it sent, as on a busy phone.</summary>
        private class SentBeforeReturnPublisher : ChannelPublisherService
        {
            private readonly ChannelPublisherService _publisher;

            public SentBeforeReturnPublisher(ChannelPublisherService publisher) => _publisher = publisher;

            public void Start() => _publisher.Start();
            public void Stop() => _publisher.Stop();
            public void PauseSending() => _publisher.PauseSending();
            public void ResumeSending() => _publisher.ResumeSending();
            public void SendUnsentMessages() => _publisher.SendUnsentMessages();
            /// <summary>
            /// The enum priority is cast to int and handed to the other overload, so both paths
            /// wait the same way.
            /// </summary>
            public void QueueMessageForSending(string channelName, string message, string messageId, OutgoingMessagePriority priority) => QueueMessageForSending(channelName, message, messageId, (int)priority);

            public void QueueMessageForSending(string channelName, string message, string messageId, int priority)
            {
                _publisher.QueueMessageForSending(channelName, message, messageId, priority);
                // The wait applies only to messages the local data view already holds; others pass
                // straight through.
                if (Ioc.Get<ChannelMessageDataView>().Get(messageId) != null)
                {
                    // Blocks until the stored state becomes Sent, so the caller sees the message
                    // sent before it goes on.
                    CoreFixture.Until(() => Ioc.Get<ChannelMessageDataView>().Get(messageId).State, state => state == ChannelMessageState.Sent);
                    Thread.Sleep(500); // the chat's own handler of the send has run too
                }
            }
        }

        [Fact]
        public void AMessageTheServerHasBeforeTheChatListsItShowsSent()
        {
            NightShift();
            LogIn();
            var manager = Ioc.Get<ChannelManager>();
            // Reflection reads the manager's private publisher field after login and puts the
            // wrapper around it, so later sends from the chat go through the wrapper.
            var publisher = typeof(ChannelManager).GetField("_channelPublisherService", BindingFlags.Instance | BindingFlags.NonPublic);
            publisher.SetValue(manager, new SentBeforeReturnPublisher((ChannelPublisherService)publisher.GetValue(manager)));
            _phone.Run("tap Night shift");
            Send("Hello Ben");

            // The row must end with the sent mark even though the send returned only after the
            // server had the message.
            Until("Hello Ben | icon-f12c");
        }

        [Fact]
        public void TheAdminOfABroadcastGroupPostsInIt()
        {
            // Single requires exactly one server channel named Hospital notices.
            var notices = _server.State.Channels.Single(ch => ch.Name == "Hospital notices");
            LogIn();
            _phone.Run("tap Hospital notices");
            Send("Ward 3 is closed today");

            Until("Ward 3 is closed today");
            Assert.True(Eventually(() => Published(notices) == 1));
        }

        [Fact]
        public void AfterASentMessageShowsTheChatNoLongerShowsConnecting()
        {
            LogIn();
            _phone.Run("tap Hospital notices");
            Send("Ward 3 is open");
            Until("Ward 3 is open");
            // Twelve seconds cover more than two poll rounds before the check begins.
            _phone.Run("wait 12"); // the chat takes the flag up on its five-second poll

            Assert.True(Eventually(() => !_phone.Screen().Contains("label: Connecting...")));
        }

        [Fact]
        public void AReplyShowsTheMessageItAnswers()
        {
            NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            Send("Hello Ben");
            Until("Hello Ben");
            _phone.Run("hold Hello Ben");
            _phone.Run("tap Reply");
            Send("Second line");

            // The reply row shows the answered text ahead of the new one.
            Until("Hello Ben | Second line");
        }

        [Fact]
        public void AMentionPickedFromTheMembersShowsAsTheirName()
        {
            NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            _phone.Run("type messageEditor Please see @Be");
            _phone.Run("tap Ben Naidoo");
            // Picking the member puts the name in the editor without a space, @BenNaidoo, while
            // the sent message shows @Ben Naidoo.
            Assert.Contains("editor messageEditor: Please see @BenNaidoo", _phone.Screen());
            _phone.Run("tap cameraLabel");

            Until("Ada Mokoena | Today");
            Assert.Contains("| Please see @Ben Naidoo", Until("Please see @Ben Naidoo"));
        }

        [Fact]
        public void TheOtherPhonesMessageArrivesInTheOpenChat()
        {
            NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            using var ben = LogInOther("ben.naidoo@lanveria.test");
            ben.Until("Night shift");
            ben.Run("tap Night shift");
            ben.Until("editor messageEditor");
            ben.Run("type messageEditor Hi Ada");
            ben.Run("tap cameraLabel");

            Assert.Contains("item: Ben Naidoo | Today", Until("Hi Ada"));
        }

        [Fact]
        public void TheDeliveryReportShowsTheMessageReadOnTheOtherPhone()
        {
            var group = NightShift();
            LogIn();
            using var ben = LogInOther("ben.naidoo@lanveria.test");
            _phone.Run("tap Night shift");
            Send("Hello Ben");
            Assert.True(Eventually(() => Published(group) == 1));
            // The second phone must list the group and its message first, so the message is there
            // to be read when the chat opens.
            ben.Until("Night shift | ");
            ben.Until("Hello Ben");
            ben.Run("tap Night shift");
            ben.Until("editor messageEditor");

            // the report shows what the phone knows when it opens: open it again until Ben's read receipt is in
            var report = "";
            // At most 20 tries, each opening the report and going back, until it lists the read
            // group.
            for (var i = 0; i < 20 && !report.Contains("group: Read"); i++)
            {
                _phone.Run("hold Hello Ben");
                report = _phone.Run("tap Delivery Reports");
                _phone.Run("back");
            }
            // Carriage returns are stripped so the expected newline matches either line ending.
            Assert.Contains("group: Read\nitem: icon-f12d | Ben Naidoo", report.Replace("\r", ""));
        }

        [Fact]
        public void AMessageThatFailedWhileTheServerWasUnreachableIsResent()
        {
            var group = NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            // Port 0 makes the system pick a free port; stopping the listener leaves nothing
            // listening on it, so connections there fail.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var nowhere = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            // With the phone pointed at that address the send fails; the failure mark is awaited
            // before the real address is restored, and the server is shown to hold nothing.
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", nowhere);
            Send("Hello Ben");
            Assert.True(Eventually(() => _phone.Screen().Contains("Hello Ben | icon-f026")));
            Environment.SetEnvironmentVariable("LANVERIA_SERVER", _server.Url);
            Assert.Equal(0, Published(group));

            _phone.Run("hold Hello Ben");
            _phone.Run("tap Resend Message");

            // After the resend the server holds exactly one group message and the failure mark is
            // gone.
            Assert.True(Eventually(() => Published(group) == 1));
            Assert.DoesNotContain("icon-f026", _phone.Screen());
        }

        [Fact]
        public void MuteAndUnmuteFromTheChatMenuReachTheServer()
        {
            var group = NightShift();
            LogIn();
            _phone.Run("tap Night shift");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Mute");
            // The mute reaches the server as user-ada in MutedBy; the menu then offers Unmute,
            // which empties the list.
            Assert.True(Eventually(() => group.MutedBy.Contains("user-ada")));

            _phone.Run("tap icon-f1d9");
            Assert.Contains("item: icon-f75e | Unmute", _phone.Screen());
            _phone.Run("tap Unmute");
            Assert.True(Eventually(() => group.MutedBy.Count == 0));
        }
    }
}

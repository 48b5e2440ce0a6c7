/*
 * Drives private groups, the user directory, care spaces and the calls and messages made from a
 * user's card on the simulated phone, checking the results in the server's state. `SeedGroup` puts
 * a three-member group on the server before login, for the tests that edit or leave an existing
 * group. The `Id` helper maps a test email to its server user id so the assertions can compare
 * member and admin lists. Calls and emails launched from the app are caught by redirecting
 * `Console.Out`, which is where their "[dial]" and "[email]" lines appear.
 */
using System;
using System.IO;
using System.Linq;
using Lanveria.Server;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>Private groups, the directory, care spaces and a second login, from the phone.</summary>
    public partial class DeviceTests
    {
        /// <summary>A private group on the server before Ada logs in: Ada, Ben and Cara, with the admins named.</summary>
        private State.Channel SeedGroup(params string[] admins)
        {
            // Looks up the server ids for the logged-in user and two other seeded users, in that
            // order. The rename test later relies on this order.
            var ids = new[] { Email, "ben.naidoo@lanveria.test", "cara.botha@lanveria.test" }.Select(e => _server.State.UserByEmail(e).Id).ToList();
            var group = new State.Channel { Id = "grp." + Guid.NewGuid().ToString("N"), NetworkId = "net-general", Name = "Ward round", Topic = "Tuesday", ClientId = Guid.NewGuid().ToString("N"), Keys = State.KeyPair.Create() };
            group.Members.AddRange(ids);
            // Admins are given by email and mapped to ids the same way. Any email the state does
            // not know fails here rather than later.
            group.Admins.AddRange(admins.Select(e => _server.State.UserByEmail(e).Id));
            _server.State.Channels.Add(group);
            return group;
        }

        /// <summary>
        /// Maps a test email to the id the server stores in member and admin lists.
        /// </summary>
        private string Id(string email) => _server.State.UserByEmail(email).Id;

        [Fact]
        public void APrivateGroupIsCreatedWithAnAdmin()
        {
            LogIn();
            _phone.Run("tap icon-f419");
            _phone.Run("tap Private Group");
            _phone.Run("type Group Name Ward round");
            _phone.Run("type Topic of the group Tuesday");
            _phone.Run("tap Add Member");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Cara Botha");
            _phone.Run("tap icon-f12c");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Make group admin");
            _phone.Run("tap icon-f12c");

            // The string overload of `Until` returns screen text, which must include the group's
            // note that members were added.
            Assert.Contains("have been added to the group", Until("== ChatView"));
            // Exactly one channel of kind "grp" must exist; `Single` fails on zero or on more than
            // one.
            var group = _server.State.Channels.Single(c => c.Kind == "grp");
            // Three members are expected: the creator and the two users added.
            Assert.Equal(("Ward round", 3), (group.Name, group.Members.Count));
            // The creator and the promoted member are both admins. Both sides are sorted so the
            // order the server stores admins in does not matter.
            Assert.Equal(new[] { Id(Email), Id("ben.naidoo@lanveria.test") }.OrderBy(x => x), group.Admins.OrderBy(x => x));
        }

        [Fact]
        public void AGroupAdminRenamesTheGroupRemovesOneMemberAndPromotesAnother()
        {
            var group = SeedGroup(Email);
            LogIn();
            Until("Ward round");
            _phone.Run("tap Ward round");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Edit Members");
            _phone.Run("type Group Name Ward round B");
            _phone.Run("tap Cara Botha");
            _phone.Run("tap Remove");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Make group admin");
            _phone.Run("tap icon-f12c");

            Until("Ben Naidoo has been promoted to a group admin");
            // The seeded object itself is checked, since the server changes the same instance held
            // in its channel list.
            Assert.Equal("Ward round B", group.Name);
            // Order-sensitive: with the third user removed, the seeded order of the first two must
            // remain.
            Assert.Equal(new[] { Id(Email), Id("ben.naidoo@lanveria.test") }, group.Members);
            Assert.Contains(Id("ben.naidoo@lanveria.test"), group.Admins);
        }

        [Fact]
        public void LeavingAPrivateGroupTakesItOffTheChats()
        {
            var group = SeedGroup(Email, "ben.naidoo@lanveria.test");
            LogIn();
            Until("Ward round");
            _phone.Run("tap Ward round");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Leave Thread");
            _phone.Run("tap Yes, I'm Sure");

            // Once the messages list is back, the group must no longer be listed there, and the
            // server must have dropped the user from its members.
            Assert.DoesNotContain("Ward round", Until("== MessagesView"));
            Assert.DoesNotContain(Id(Email), group.Members);
        }

        [Fact]
        public void FromTheDirectoryAUsersCardCallsEmailsAndMessagesThem()
        {
            LogIn();
            var opened = new StringWriter();
            var console = Console.Out;
            // Dial and email launches are written to the console. Capturing it in a synchronized
            // writer keeps writes from other threads safe, and the finally block puts the real
            // console back even if a step fails.
            Console.SetOut(TextWriter.Synchronized(opened));
            try
            {
                _phone.Run("tap Profile");
                _phone.Run("tap Directory");
                _phone.Run("tap Ben Naidoo");
                _phone.Run("tap Phone Number");
                _phone.Run("tap Email");
                _phone.Run("tap Private Message");
                Until("You are talking to Ben Naidoo");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("[dial] number: +27821230002", opened.ToString());
            Assert.Contains("[email] to: ben.naidoo@lanveria.test", opened.ToString());
            // Messaging from the card must leave a one-to-one (p2p) channel on the server that
            // includes the chosen user.
            Assert.Contains(_server.State.Channels, c => c.Kind == "p2p" && c.Members.Contains(Id("ben.naidoo@lanveria.test")));
        }

        [Fact]
        public void ACareSpaceHeldAndSetAsFavouriteStaysTheHomeOne()
        {
            LogIn();
            _phone.Run("tap Profile");
            _phone.Run("tap Carespaces");
            // Holding the care space opens its context actions, where it can be set as favourite.
            _phone.Run("hold Lanveria General Hospital");
            _phone.Run("tap Set as favourite");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Carespaces");

            // After leaving and reopening care spaces, the favourite's list item must carry the
            // icon it gets once set.
            Assert.Contains("item: Lanveria General Hospital | icon-f2d1", Until("== CarespaceView"));
        }
    }
}

using System;
using System.Linq;
using Lanveria.Server;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>The Care tab's jobs on the device: patient cases from the list, their details, members, events, leaving, closing and reopening.</summary>
    public partial class DeviceTests
    {
        /// <summary>A patient case on the server before the phone starts: Ada its admin, the other users members.</summary>
        private State.Channel AddCase(string name, params string[] others)
        {
            var ch = new State.Channel
            {
                Id = "patient." + Guid.NewGuid().ToString("N"), NetworkId = "net-general", Name = name, Detail = "MRN-1001|Admitted",
                Keys = State.KeyPair.Create(), CreatedTimeToken = _server.State.LastTimeToken
            };
            ch.Members.Add("user-ada");
            ch.Members.AddRange(others);
            ch.Admins.Add("user-ada");
            lock (_server.State)
            {
                _server.State.Channels.Add(ch);
            }
            return ch;
        }

        /// <summary>Logs Ada in and opens the case's details from the Care tab.</summary>
        private void OpenCase(string name)
        {
            LogIn();
            _phone.Run("tap Care");
            Until($"| {name} |");
            _phone.Run($"tap {name}");
            Until("== PatientCaseDetailsView");
        }

        [Fact]
        public void ACaseCreatedWithMembersAndAnAdminShowsInTheCaseList()
        {
            LogIn();
            _phone.Run("tap Care");
            _phone.Run("tap icon-f419");
            _phone.Run("tap Patient Thread");
            Until("== PatientCaseCreateView");
            _phone.Run("type Last Name Lee");
            _phone.Run("type First Name Ann");
            _phone.Run("type Identifiers MRN-1001");
            _phone.Run("tap icon-f054");
            Until("== PatientCaseCreateMembersPage");
            _phone.Run("tap Add Member");
            Until("== SearchParticipantsView");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Cara Botha");
            _phone.Run("tap icon-f12c");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Make group admin");
            Until("Ben Naidoo | ADMIN");
            _phone.Run("tap icon-f12c");
            Until("== ChatView");
            _phone.Run("tap icon-f04d");

            Assert.Contains("item: icon-f2e3 | Lee, Ann | Lanveria General Hospital", Until("== CareView"));
            var ch = _server.State.Channels.Single(c => c.Kind == "patient");
            Assert.Equal(new[] { "user-ada", "user-ben", "user-cara" }, ch.Members.OrderBy(m => m));
            Assert.Contains("user-ben", ch.Admins);
        }
    }
}

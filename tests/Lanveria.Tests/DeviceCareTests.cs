/*
 * Drives the patient-case screens of a simulated phone through text commands, then checks the
 * screen text and the server's in-memory channel. Most tests seed a case with AddCase before the
 * phone logs in and reach it through OpenCase, so the case arrives when the phone syncs. The
 * creation and reopen tests build or find the case through the screens instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Server;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>The Care tab's jobs on the device: patient cases from the list, their details, members, events, leaving, closing and reopening.</summary>
    public partial class DeviceTests
    {
        /// <summary>A patient case on the server before the phone starts: Ada its admin, the other users members.</summary>
        private State.Channel AddCase(string name, params string[] others)
        {
            // The id is patient. plus a fresh GUID in N format, so repeated calls never collide;
            // the detail keeps the identifier before the bar, the part the edit test expects to
            // change.
            var ch = new State.Channel
            {
                Id = "patient." + Guid.NewGuid().ToString("N"), NetworkId = "net-general", Name = name, Detail = "MRN-1001|Admitted",
                Keys = State.KeyPair.Create(), CreatedTimeToken = _server.State.LastTimeToken
            };
            // user-ada, the account the phone logs in with, is both member and admin; the extra
            // users are members only.
            ch.Members.Add("user-ada");
            ch.Members.AddRange(others);
            ch.Admins.Add("user-ada");
            // The channel list changes only under a lock on the server state, the same object the
            // counting helpers lock; members are filled in first, before the channel is in the
            // list.
            lock (_server.State)
            {
                _server.State.Channels.Add(ch);
            }
            return ch;
        }

        /// <summary>Logs Ada in and opens the case's details from the Care tab.</summary>
        private void OpenCase(string name)
        {
            // Logging in comes after AddCase, so the case is already on the server when the phone
            // syncs.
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
            // Waits for the member row to carry the admin mark before moving on, so the role
            // change is in place before the case is created.
            Until("Ben Naidoo | ADMIN");
            _phone.Run("tap icon-f12c");
            Until("== ChatView");
            _phone.Run("tap icon-f04d");

            // Until hands back the screen text, so this checks the new list row, where the name is
            // built last name first: Lee and Ann give Lee, Ann.
            Assert.Contains("item: icon-f2e3 | Lee, Ann | Lanveria General Hospital", Until("== CareView"));
            // Single fails unless the server holds exactly one channel of kind patient, so only
            // one case was created.
            var ch = _server.State.Channels.Single(c => c.Kind == "patient");
            // Members are sorted first, so the comparison does not depend on the order they were
            // added in.
            Assert.Equal(new[] { "user-ada", "user-ben", "user-cara" }, ch.Members.OrderBy(m => m));
            Assert.Contains("user-ben", ch.Admins);
            // The stored record must not contain the word Optional, so blank optional fields are
            // not saved with it.
            Assert.DoesNotContain("Optional", ch.Hl7);
        }

        [Fact]
        public void TheCaseNameAndIdentifierAreEditedAndTheCaseFlaggedAsPriority()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap icon-f3eb");
            _phone.Run("type Case Name Lee, Anne");
            _phone.Run("type Patient Identifier MRN-2002");
            _phone.Run("tap icon-f12c");
            // Waits until the button that started the edit shows again, so the edit has ended
            // before the next taps.
            Until("button: icon-f3eb");
            _phone.Run("tap icon-f23b");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Priority");

            Assert.Contains("item: icon-f2e3 | 頻 | Lee, Anne |", Until("| Lee, Anne |"));
            // One tuple compares the new name and the flag the Priority choice sets.
            Assert.Equal(("Lee, Anne", "High"), (ch.Name, ch.PriorityFlag));
            Assert.StartsWith("MRN-2002", ch.Detail);
        }

        [Fact]
        public void TheProfileTakesTheFullNameAndAddressFromTheirPopups()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Patient Profile");
            Until("== PatientCaseProfileView");
            _phone.Run("tap icon-f3eb");
            _phone.Run("tap Full Name");
            Until("== FullNamePopup");
            _phone.Run("type Title Prof");
            _phone.Run("type First Name Anne");
            _phone.Run("type Last Name Lee");
            _phone.Run("tap icon-f12c");
            _phone.Run("tap Address");
            Until("== AddressPopup");
            _phone.Run("type Line one 12 Main Road");
            _phone.Run("type City Durban");
            _phone.Run("tap icon-f12c");
            _phone.Run("tap icon-f12c");

            // The full name joins title, first and last name, Prof, Anne and Lee giving Prof Anne
            // Lee; the address joins line one and city with a comma.
            Assert.Contains("editor Address: 12 Main Road, Durban", Until("entry Full Name: Prof Anne Lee"));
            Until("button: icon-f3eb");
            // The server's record holds the new city and first name, so the edits left the phone.
            Assert.Contains("Durban", ch.Hl7);
            Assert.Contains("Anne", ch.Hl7);
        }

        [Fact]
        public void NextOfKinFunderAndLengthOfStayAreKeptWithTheCase()
        {
            // The preview feature is added to the first network before login, so the phone syncs
            // the network with it.
            _server.State.Networks[0].PreviewFeatures.Add("ptcard_funder");
            var ch = AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Patient Next of Kin");
            Until("== PatientCaseNextOfKinView");
            _phone.Run("tap icon-f3eb");
            _phone.Run("tap Next of Kin Name");
            _phone.Run("type First Name Sipho");
            _phone.Run("type Last Name Lee");
            _phone.Run("tap icon-f12c");
            _phone.Run("type Relationship Son");
            _phone.Run("tap icon-f12c");
            Until("button: icon-f3eb");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Funder");
            Until("== PatientCaseFunderView");
            _phone.Run("tap icon-f3eb");
            _phone.Run("type Funder Name Lanveria Health");
            _phone.Run("tap Not set");
            Until("== LengthOfStayPopup");
            _phone.Run("type date1 2026-12-01");
            _phone.Run("type date2 2026-12-08");
            _phone.Run("tap icon-f12c");
            _phone.Run("tap icon-f12c");

            // A stay from the first to the eighth day of one month shows as 8 days, so both end
            // days count: 8 minus 1 plus 1.
            Assert.Contains("label: (8 days)", Until("button: icon-f3eb"));
            Assert.Contains("Sipho", ch.Hl7);
            Assert.Contains("Lanveria Health", ch.Hl7);
        }

        [Fact]
        public void ACaseOpenedByAColleagueShowsOnTheMembersPhoneWhileItIsOn()
        {
            using var ben = LogInOther("ben.naidoo@lanveria.test");
            LogIn();
            // The case is opened through the app's patient channel manager rather than the
            // screens; Wait blocks until that task ends, so the second phone's check starts only
            // afterwards.
            Ioc.Get<PatientGroupChannelManager>().OpenPatientGroupChannel("net-general", "J. Dube", "MRN 4471", "Chest pain", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null).Wait();

            // Ben's phone has no copy of the case: it fetches the case's details from the server
            ben.Until("J. Dube");
        }

        [Fact]
        public void AMemberIsAddedAndAnotherRemoved()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Case Details");
            Until("== ChatView");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Edit Members");
            Until("== PatientCaseMembersView");
            _phone.Run("tap Ben Naidoo");
            _phone.Run("tap Remove");
            _phone.Run("tap Add Member");
            Until("== SearchParticipantsView");
            _phone.Run("tap Cara Botha");
            _phone.Run("tap icon-f12c");
            Until("item: icon-f009 | Cara Botha");
            _phone.Run("tap icon-f12c");

            Until("Cara Botha");
            Until("Ben Naidoo has left");
            // The sorted server list holds just user-ada and user-cara: one member added, one
            // removed.
            Assert.Equal(new[] { "user-ada", "user-cara" }, ch.Members.OrderBy(m => m));
        }

        [Fact]
        public void AMessageAppendedAsANoteShowsInTheCaseEvents()
        {
            AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Case Details");
            Until("== ChatView");
            _phone.Run("type messageEditor Chest X-ray clear");
            _phone.Run("tap cameraLabel");
            Until("| Chest X-ray clear |");
            _phone.Run("hold Chest X-ray clear");
            _phone.Run("tap Append to Case Events");
            Until("pinned new media to the case file");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Case Details");
            _phone.Run("tap Case Events");

            // The event row shows the appended text followed by its author's name.
            Assert.Contains("| Chest X-ray clear | - Ada Mokoena |", Until("== PatientCaseEventsView"));
        }

        [Fact]
        public void LeavingACaseTakesItOffTheList()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            // A second admin is added, so user-ada is not the case's only admin when leaving.
            ch.Admins.Add("user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Case Details");
            Until("== ChatView");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Leave Thread");
            Until("Leave thread");
            _phone.Run("tap Yes, I'm Sure");

            Assert.DoesNotContain("Lee, Ann", Until("== CareView"));
            // Leaving removes only the phone's user and keeps the case open, unlike archiving.
            Assert.Equal(new[] { "user-ben" }, ch.Members);
            Assert.False(ch.Closed);
        }

        [Fact]
        public void ACaseIsClosed()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            OpenCase("Lee, Ann");
            _phone.Run("tap Case Details");
            Until("== ChatView");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Archive Thread");
            Until("Archive thread?");
            _phone.Run("tap Yes, I'm Sure");

            Assert.DoesNotContain("Lee, Ann", Until("== CareView"));
            Assert.True(ch.Closed);
        }

        [Fact]
        public void AClosedCaseIsFoundBySearchAndReopened()
        {
            var ch = AddCase("Lee, Ann", "user-ben");
            // Closed is set before login, so the phone sees the case only as archived.
            ch.Closed = true;
            LogIn();
            _phone.Run("tap Care");
            _phone.Run("tap icon-f419");
            _phone.Run("tap Patient Thread");
            _phone.Run("tap Reopen Archived Case?");
            // The reopen search opens with a carespace already picked, so typing in the search bar
            // is enough.
            Assert.Contains("picker Carespace (Carespace): Lanveria General Hospital", Until("== PatientCaseReopenSearchView"));
            _phone.Run("type searchBar Lee");
            Until("| Lee, Ann");
            _phone.Run("tap Lee, Ann");
            _phone.Run("tap icon-f054");
            Until("== PatientCaseReopenView");
            _phone.Run("tap icon-f12c");
            Until("== ChatView");
            _phone.Run("tap icon-f04d");

            Assert.Contains("| Lee, Ann |", Until("== CareView"));
            Assert.False(ch.Closed);
        }
    }
}

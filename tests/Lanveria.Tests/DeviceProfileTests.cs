/*
 * Drives the Profile tab's features on the simulated phone, and checks that each change reaches
 * the server or stays on the device. `OpenProfile` keeps tapping the tab until the profile page is
 * on top, since something covers the tabs just after login. `Ada` reads the logged-in user from
 * the server each time it is used, so assertions see the latest values. Some tests prepare input
 * files in HOME, queue picker answers, capture console output, or start a second device
 * (`OtherPhone`) or a restarted `Phone` against the same server.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LanveriaDevice;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Server;
using SkiaSharp;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>The Profile tab's jobs on the device: one's profile, settings, notifications, invitations, help and the gallery.</summary>
    public partial class DeviceTests
    {
        /// <summary>
        /// Looked up on each use, not cached, so it reflects what the server has stored by then.
        /// </summary>
        private State.User Ada => _server.State.UserByEmail(Email);

        /// <summary>The Profile tab, once what covers the tabs after the login (a passing popup) is gone.</summary>
        private void OpenProfile()
        {
            // Taps Profile up to 60 times, waiting 0.5 s between tries, until the result starts
            // with the profile view. It does not assert; if the tab is never reached, the next
            // steps fail instead.
            for (var i = 0; i < 60 && !_phone.Run("tap Profile").StartsWith("== ProfileView"); i++)
            {
                _phone.Run("wait 0.5");
            }
        }

        [Fact]
        public void ProfileEditSavesTheNameAndACroppedPicture()
        {
            LogIn();
            var photo = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "portrait.jpg");
            // A 300×200 JPEG to be cropped as the profile picture.
            using (var source = new SKBitmap(300, 200))
            using (var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Jpeg, 90))
            {
                File.WriteAllBytes(photo, data.ToArray());
            }
            OpenProfile();
            _phone.Run("tap View And Edit Profile");
            Until("== UserProfileView");
            _phone.Run("tap icon-f3eb");
            _phone.Run("tap Full Name");
            _phone.Run("type First Name Adaeze");
            _phone.Run("tap icon-f12c");
            // The number is typed without a country code. The server stores it as "+27821239999",
            // as the assertion below shows.
            _phone.Run("type Phone Number 821239999");
            _phone.Run($"pick {photo}");
            // Tapping the picked image confirms the crop.
            _phone.Run("tap image");
            _phone.Run("tap icon-f12c");
            Until("button: icon-f3eb");
            _phone.Run("tap icon-f04d");

            // The title already on the profile is kept in front of the new first name.
            Until("label: Dr Adaeze Mokoena");
            Assert.Equal("Adaeze", Ada.FirstNames);
            Assert.Equal("+27821239999", Ada.Mobile);
            // The stored thumbnail address must end in the name of a file the server holds.
            Assert.True(_server.State.Files.ContainsKey(Path.GetFileName(Ada.ThumbnailUrl)));
        }
    
        [Fact]
        public void SettingsKeepSystemMessagesClockAndFontSize()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Settings");
            Until("== SettingsView");
            _phone.Run("tap Hide System Messages");
            _phone.Run("tap Use 12-hour Clock");
            _phone.Run("type slider 7");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Settings");

            var screen = Until("== SettingsView");
            // The screen lists each check state on the line above its label.
            Assert.Contains("check : on\nlabel: Hide System Messages", screen);
            Assert.Contains("check : on\nlabel: Use 12-hour Clock", screen);
            Assert.Contains("slider: 7", screen);
        }

        [Fact]
        public void APinSetInTheSettingsIsAskedAtTheNextStart()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Settings");
            // Choosing PIN entry opens the screen for setting the PIN.
            _phone.Run("type Login method Pin Entry");
            Until("label: Set your PIN");
            _phone.Run("type pin 2468");
            _phone.Run("tap Done");
            Until(": Pin Entry [");

            // A new `Phone` starts the app again with the stored settings, so the PIN screen must
            // come first.
            _phone.Stop();
            _phone = new Phone();
            _phone.Start();
            Until("== PinNumberView");
            _phone.Run("type pin 2468");
            _phone.Run("tap Done");
            // Tabs are shown once the correct PIN is entered.
            Until("tab: Chats *");
        }

        [Fact]
        public void MuteDefaultsReachTheServer()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Notifications");
            _phone.Run("type Mute new Private Groups Created by others");
            _phone.Run("type Mute new Patient threads All");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Notifications");

            Until(": All [Off");
            // `Single` requires the user to have exactly one network membership.
            var mute = Ada.Memberships.Single().MuteSettings;
            // Expected flags: "Created by others" mutes only the private groups others open, while
            // "All" mutes patient threads both ways. That gives False True True True in the key
            // order listed.
            Assert.Equal("False True True True", string.Join(" ", new[] { "mute_private_groups_opened_by_me", "mute_private_groups_opened_by_others", "mute_patient_groups_opened_by_me", "mute_patient_groups_opened_by_others" }.Select(k => (bool)mute[k])));
        }

        [Fact]
        public void AnSmsInviteGoesToAContactFromTheAddressBook()
        {
            // The app reads its address book from contacts.json in this HOME folder. It holds one
            // contact with one phone number.
            var book = Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".lanveria")).FullName;
            File.WriteAllText(Path.Combine(book, "contacts.json"), "[{\"Id\":\"7\",\"GivenName\":\"Eve\",\"FamilyName\":\"Dlamini\",\"Phones\":[{\"PhoneNumber\":\"+27821230077\"}],\"Emails\":[]}]");
            LogIn();
            OpenProfile();
            _phone.Run("tap Invite a colleague");
            _phone.Run("tap via Mobile");
            // Queues the contact that the next contact pick returns.
            Xamarin.Essentials.Contacts.Queued.Enqueue("Eve Dlamini");
            _phone.Run("tap icon-f6cb");
            Until("821230077");
            _phone.Run("tap Invite");
            _phone.Run("tap OK");

            Until("label: Invite Sent");
            var invite = _server.State.Invitations.Last();
            // The invitation is checked as "kind address name", with the number from the contact's
            // stored phone.
            Assert.Equal("sms +27821230077 Eve Dlamini", $"{invite.Kind} {invite.Address} {invite.Name}");
        }

        [Fact]
        public void AColleagueInvitedByEmailRegistersOnTheirPhone()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Invite a colleague");
            _phone.Run("tap via Email");
            _phone.Run("type Name Dan Pillay");
            _phone.Run("type Email address dan.pillay@lanveria.test");
            _phone.Run("tap Invite");
            _phone.Run("tap OK");
            Until("label: Invite Sent");

            // A second device against the same server, disposed at the end of the test.
            using var dan = new OtherPhone(_server.Url);
            dan.Until("LoginLandingView");
            dan.Run("tap Register");
            dan.Run("tap via Email");
            dan.Run("type Entry_EmailAddress dan.pillay@lanveria.test");
            // The registration code is read from the latest invitation on the server.
            dan.Run($"type entry {_server.State.Invitations.Last().Code}");
            dan.Run("tap Register");
            dan.Until("RegistrationDetailsView");
            dan.Run("tap Mobile number");
            dan.Run("type search South Africa");
            dan.Until("item: South Africa");
            dan.Run("tap South Africa");
            dan.Until("RegistrationDetailsView");
            // Each entry is "field label" then the value, typed in one command.
            foreach (var field in new[] { "Title Dr", "First Name(s) Dan", "Last Name Pillay", "Mobile number 821230088", "Job Title Intern", "Speciality Surgery" })
            {
                dan.Run("type " + field);
            }
            dan.Run("tap Register");
            dan.Until("TermsandConditionsView");
            dan.Run("tap Accept");
            dan.Until("tab: Chats *");

            // The new user joins with one membership, in the inviter's network.
            Assert.Equal("net-general", _server.State.UserByEmail("dan.pillay@lanveria.test").Memberships.Single().NetworkId);
        }

        [Fact]
        public void HelpShowsTheGuideAndFaqAndReachesSupport()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Help");
            _phone.Run("tap Quick Start Guide");
            Until("== AboutView");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap FAQ");
            Until("label: Lanveria FAQ");
            _phone.Run("tap icon-f04d");
            var console = Console.Out;
            var opened = new StringWriter();
            // Email and dial launches are written to the console. It is captured here and restored
            // in the finally block.
            Console.SetOut(opened);
            try
            {
                _phone.Run("tap Contact us by email");
                _phone.Run("tap Contact us by phone");
                _phone.Run("tap +27 10 555 0100");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Contains("[email] to: support@helpdesk.example", opened.ToString());
            Assert.Contains("[dial] number: +27 10 555 0100", opened.ToString());
        }

        [Fact]
        public void AnErrorReportUploadsTheLogWithItsDescriptionToTheServer()
        {
            LogIn();
            OpenProfile();
            _phone.Run("tap Help");
            _phone.Run("tap Send error report");
            _phone.Run("type messageEditor The gallery stays empty");
            _phone.Run("tap Send");

            Until("label: Report submitted to developers");
            // The uploaded log is the file whose key starts with "log-" and the user's id. Its
            // bytes are read as a zip.
            var log = _server.State.Files.Single(n => n.Key.StartsWith("log-" + Ada.Id)).Value;
            using var zip = new ZipArchive(new MemoryStream(log));
            // Some entry in the zip must contain the typed description.
            Assert.Contains(zip.Entries, entry => new StreamReader(entry.Open()).ReadToEnd().Contains("The gallery stays empty"));
        }

        [Fact]
        public void AReviewIsLeftWhenTheMonthlyAskIsAccepted()
        {
            // The last review date is set 40 days back, past a month, so the ask is due.
            Xamarin.Essentials.Preferences.Set("ReviewDate", DateTime.Now.AddDays(-40));
            LogIn();
            Until("Hospital notices");
            _phone.Run("tap Hospital notices");
            Until("== ChatView");
            _phone.Run("back");
            // Leaving a chat brings up the review question.
            Until("label: Would you like to review our app?");
            _phone.Run("tap Yes");

            // Accepting must ask the store review plugin for the app's review page.
            Assert.Contains("review page ANDROID_APP_ID", Plugin.StoreReview.CrossStoreReview.Asked);
        }

        [Fact]
        public void TheGalleryShowsAnImageSharedInAChat()
        {
            LogIn();
            Until("Hospital notices");
            var channel = Ioc.Get<PublicGroupChannelRepository>().Get("net-general", "Hospital notices");
            using (var source = new SKBitmap(40, 30))
            using (var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Png, 100))
            {
                // Sends the same bytes as both the image and its thumbnail through the app's
                // channel manager. `Wait` finishes the send before the gallery opens.
                Ioc.Get<ChannelManager>().SendMediaMessage(channel.Id, data.ToArray(), data.ToArray(), "ward-round.png", "Ward round", new MimeType("image/png", "png")).Wait();
            }
            OpenProfile();
            _phone.Run("tap Gallery");

            // The gallery must show the shared image, not its empty-state text.
            Assert.DoesNotContain("No media found", Until("== GalleryView"));
        }
    }
}

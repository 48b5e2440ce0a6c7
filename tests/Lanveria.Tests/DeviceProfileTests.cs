using System;
using System.IO;
using System.Linq;
using LanveriaDevice;
using Lanveria.Server;
using SkiaSharp;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>The Profile tab's jobs on the device: one's profile, settings, notifications, invitations, help and the gallery.</summary>
    public partial class DeviceTests
    {
        private State.User Ada => _server.State.UserByEmail(Email);

        [Fact]
        public void ProfileEditSavesTheNameAndACroppedPicture()
        {
            LogIn();
            var photo = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "portrait.jpg");
            using (var source = new SKBitmap(300, 200))
            using (var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Jpeg, 90))
            {
                File.WriteAllBytes(photo, data.ToArray());
            }
            _phone.Run("tap Profile");
            _phone.Run("tap View And Edit Profile");
            Until("== UserProfileView");
            _phone.Run("tap icon-f3eb");
            _phone.Run("tap Full Name");
            _phone.Run("type First Name Adaeze");
            _phone.Run("tap icon-f12c");
            _phone.Run("type Phone Number 821239999");
            _phone.Run($"pick {photo}");
            _phone.Run("tap image");
            _phone.Run("tap icon-f12c");
            Until("button: icon-f3eb");
            _phone.Run("tap icon-f04d");

            Until("label: Dr Adaeze Mokoena");
            Assert.Equal("Adaeze", Ada.FirstNames);
            Assert.Equal("+27821239999", Ada.Mobile);
            Assert.True(_server.State.Files.ContainsKey(Path.GetFileName(Ada.ThumbnailUrl)));
        }
    
        [Fact]
        public void SettingsKeepSystemMessagesClockAndFontSize()
        {
            LogIn();
            _phone.Run("tap Profile");
            _phone.Run("tap Settings");
            Until("== SettingsView");
            _phone.Run("tap Hide System Messages");
            _phone.Run("tap Use 12-hour Clock");
            _phone.Run("type slider 7");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Settings");

            var screen = Until("== SettingsView");
            Assert.Contains("check : on\nlabel: Hide System Messages", screen);
            Assert.Contains("check : on\nlabel: Use 12-hour Clock", screen);
            Assert.Contains("slider: 7", screen);
        }

        [Fact]
        public void APinSetInTheSettingsIsAskedAtTheNextStart()
        {
            LogIn();
            _phone.Run("tap Profile");
            _phone.Run("tap Settings");
            _phone.Run("type Login method Pin Entry");
            Until("label: Set your PIN");
            _phone.Run("type pin 2468");
            _phone.Run("tap Done");
            Until(": Pin Entry [");

            _phone.Stop();
            _phone = new Phone();
            _phone.Start();
            Until("== PinNumberView");
            _phone.Run("type pin 2468");
            _phone.Run("tap Done");
            Until("tab: Chats *");
        }

        [Fact]
        public void MuteDefaultsReachTheServer()
        {
            LogIn();
            _phone.Run("tap Profile");
            _phone.Run("tap Notifications");
            _phone.Run("type Mute new Private Groups Created by others");
            _phone.Run("type Mute new Patient threads All");
            _phone.Run("tap icon-f04d");
            _phone.Run("tap Notifications");

            Until(": All [Off");
            var mute = Ada.Memberships.Single().MuteSettings;
            Assert.Equal("False True True True", string.Join(" ", new[] { "mute_private_groups_opened_by_me", "mute_private_groups_opened_by_others", "mute_patient_groups_opened_by_me", "mute_patient_groups_opened_by_others" }.Select(k => (bool)mute[k])));
        }
    }
}

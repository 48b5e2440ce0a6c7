/*
 * Drives the app on a simulated phone through patient-case forms and checklists, an image shared
 * in from another app, and notification taps, then checks the server's state. `PatientCase` seeds
 * a case straight into the server's state before login, and each test logs in and sends text
 * commands through `_phone.Run`. `Until` polls between those commands so the app and the server
 * can catch up. Some tests stop the phone and start a new `Phone` with an Android intent or a push
 * payload, so the app is entered the way the system would enter it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using LanveriaDevice;
using Lanveria.Server;
using SkiaSharp;
using Xamarin.Essentials;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>Forms and checklists in a patient case's chat, a file shared in from another app, a notification's tap.</summary>
    public partial class DeviceTests
    {
        /// <summary>A patient case of Ada's and Ben's on the server (Ada its admin), as Ben's phone would have opened it.</summary>
        private State.Channel PatientCase(string name)
        {
            // The server reads and writes this state too, so the new channel is added under the
            // same lock the server object is locked with.
            var state = _server.State;
            lock (state)
            {
                // The id is "patient." plus a 32-digit hex Guid with no hyphens. The forms test
                // splits it on '.' to get the bare Guid, which is what the server records as a
                // form's recipient.
                var ch = new State.Channel { Id = "patient." + Guid.NewGuid().ToString("N"), NetworkId = "net-general", Name = name, Detail = "MRN-4471|Chest pain", Keys = State.KeyPair.Create(), CreatedTimeToken = state.LastTimeToken };
                ch.Members.AddRange(new[] { "user-ada", "user-ben" });
                ch.Admins.Add("user-ada");
                state.Channels.Add(ch);
                return ch;
            }
        }

        /// <summary>Waits (up to 30 s) until the condition holds.</summary>
        private void Until(Func<bool> condition)
        {
            // At most 60 polls of 0.5 s, about 30 s in all. The condition is evaluated again on
            // each pass, so it should have no side effects.
            for (var i = 0; i < 60 && !condition(); i++)
            {
                _phone.Run("wait 0.5");
            }
            // Checks the condition once more after the loop, so a timeout fails the test here
            // rather than later.
            Assert.True(condition());
        }

        [Fact]
        public void AFormRequestedInAPatientCaseOpensAndShowsInItsChat()
        {
            var patient = PatientCase("Thabo Dlamini");
            LogIn();
            _phone.Run("tap Thabo Dlamini");
            _phone.Run("tap attachmentLabel");
            _phone.Run("tap icon-f403");
            Until("== FormsSelectorView");
            _phone.Run("tap Patient feedback");
            _phone.Run("tap icon-f12c");
            Until("| Patient feedback");
            _phone.Run("tap Patient feedback");

            // The form's recipient is the Guid half of the case id: "patient.<guid>" gives
            // "<guid>". `Single` also fails if more than one form was issued for the case.
            var issued = _server.State.IssuedForms.Single(f => f.RecipientId == patient.Id.Split('.')[1]);
            Assert.Equal("form-feedback", issued.Form.Id);
            // The first opening of the requested form carries the opener's id as a uid query.
            Assert.Contains($"{_server.Url}/forms/{issued.RequestId}?uid=user-ada", Browser.Opened);
            // The second tap on the form in the chat must open the same form address.
            Until(() => Browser.Opened.Contains($"{_server.Url}/forms/{issued.RequestId}"));
        }

        /// <summary>The address the checklist page on top loads.</summary>
        private static string ShownChecklistUrl()
        {
            // Reads the web address from the view model of the top modal page. This throws if no
            // modal page is open or if the top one is not the checklist display.
            return ((Lanveria.Forms.ViewModels.Threads.ChecklistDisplayViewModel)Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Last().BindingContext).WebUrl;
        }

        [Fact]
        public void AChecklistIssuedInAPatientCaseOpensAgainFromItsOpenList()
        {
            var patient = PatientCase("Lerato Khumalo");
            LogIn();
            _phone.Run("tap Lerato Khumalo");
            _phone.Run("tap attachmentLabel");
            _phone.Run("tap icon-f755");
            Until("== ChecklistsSelectorExpanderView");
            _phone.Run("tap Ward round");
            Until("== ChecklistDisplayView");
            // `Single` asserts that exactly one checklist was issued for this case's stream after
            // the first pick.
            var issued = _server.State.IssuedChecklists.Single(i => i.StreamId == patient.Id);
            Assert.EndsWith(issued.Id, ShownChecklistUrl());
            _phone.Run("back");
            _phone.Run("tap attachmentLabel");
            _phone.Run("tap icon-f755");
            Until("== ChecklistsSelectorExpanderView");
            // Picking the same checklist a second time must reopen the issued one, not issue
            // another.
            _phone.Run("tap Ward round");

            Until("== ChecklistDisplayView");
            Assert.EndsWith(issued.Id, ShownChecklistUrl());
            // Still one issued checklist in the whole server state, so the reopen made no new
            // request.
            Assert.Single(_server.State.IssuedChecklists);
            // Going back lands in the chat, so the checklist page had been shown on top of it.
            Assert.StartsWith("== ChatView", _phone.Run("back"));
        }

        [Fact]
        public void AnImageSharedFromAnotherAppIsSentToTheChosenThread()
        {
            var patient = PatientCase("Sipho Mahlangu");
            LogIn();
            // Writes a 40×30 PNG into HOME for the share intent to point at.
            var file = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "scan.png");
            using (var bitmap = new SKBitmap(40, 30))
            using (var output = File.OpenWrite(file))
            {
                bitmap.Erase(SKColors.Teal);
                bitmap.Encode(output, SKEncodedImageFormat.Png, 100);
            }
            // The running phone is stopped and a new one is started with an ACTION_SEND intent. It
            // carries the PNG's file URI in EXTRA_STREAM, as a share from another app would.
            _phone.Stop();
            _phone = new Phone();
            _phone.Start(new Intent(Intent.ActionSend).SetType("image/png").PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(file))));
            Until("== SendMediaChannelSelectorView");
            _phone.Run("tap Sipho Mahlangu");
            _phone.Run("tap icon-f12c");
            _phone.Run("type Caption Shared scan");
            _phone.Run("tap icon-f12c");

            // The screen after sending must name the chosen case, and the server must get a
            // message in that channel.
            Assert.Contains("label: Sipho Mahlangu", Until("Shared scan"));
            Until(() => _server.State.Messages.Any(m => m.Channel == patient.Id));
        }

        [Fact]
        public void TappingAPushNotificationOpensItsChat()
        {
            var patient = PatientCase("Ayanda Zulu");
            LogIn();
            // The app is restarted before the push arrives, so tapping the notification starts it
            // from cold with the payload's cid.
            _phone.Stop();
            _phone = new Phone();
            _phone.Push(new Dictionary<string, string>
            {
                ["cid"] = patient.Id, ["badge"] = "1", ["android_channel_id"] = "lanveria_messages", ["title"] = "Ayanda Zulu",
                ["content"] = "Ben Naidoo: new bloods are back", ["action"] = "message", ["sound"] = "default"
            });
            _phone.TapNotification("Ayanda Zulu");

            // The tap must open the chat of the channel named by cid, shown under the
            // notification's title.
            Assert.Contains("== ChatView", Until("label: Ayanda Zulu"));
        }

        [Fact]
        public void TappingANotificationWhileTheAppRunsOpensItsChat()
        {
            LogIn();
            // Uses a channel the server already has, so this covers a tap while the app is still
            // running, with no restart.
            var notices = _server.State.Channels.Single(ch => ch.Name == "Hospital notices");
            _phone.Push(new Dictionary<string, string>
            {
                ["cid"] = notices.Id, ["badge"] = "1", ["android_channel_id"] = "lanveria_messages", ["title"] = "Hospital notices",
                ["content"] = "Ben Naidoo: the car park closes at six", ["action"] = "message", ["sound"] = "default"
            });
            _phone.TapNotification("Hospital notices");

            Assert.Contains("== ChatView", Until("label: Hospital notices"));
        }
    }
}

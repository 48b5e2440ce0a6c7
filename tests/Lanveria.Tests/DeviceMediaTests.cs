/*
 * Drives sending photos in a one-to-one chat, viewing and saving them, and pinning images and
 * notes, then checks the server's file store and pins. `Photo` writes small one-colour PNGs into
 * HOME, and `pick` queues such a file for the next camera or gallery pick. `SendPhoto` uses the
 * camera path, and `OpenChatWithBen` opens the chat the tests send into. The note-pin test opens a
 * patient case through the app's `PatientGroupChannelManager` from the service container, not
 * through the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using Lanveria.Mobile.Mothership.Application;
using Xunit;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;

namespace Lanveria.Tests
{
    /// <summary>Media in a chat: photos from the camera and the gallery, full screen, saving, pins.</summary>
    public partial class DeviceTests
    {
        [Fact]
        public void PhotosFromTheCameraAndTheGalleryAreSentWithTheirCaptions()
        {
            LogIn();
            OpenChatWithBen();
            // The first photo goes through the camera path, and the second through the gallery
            // pick below.
            SendPhoto("wrist.png", "Left wrist");
            _phone.Run("tap attachmentLabel");
            _phone.Run($"pick {Photo("ankle.png", 30, 40)}");
            _phone.Run("tap icon-f2e9");
            Until("== ImageInfoView");
            _phone.Run("type Caption Right ankle");
            _phone.Run("tap icon-f12c");

            // Waits for the second caption to appear as sent.
            var screen = Until("Right ankle | icon-f12c");
            Assert.Contains("item: Ada Mokoena | ", screen);
            // each photo and its thumbnail are in the file store
            Assert.Equal(4, _server.State.Files.Keys.Count(k => k.StartsWith("img-")));
        }

        [Fact]
        public void SeveralPhotosPickedTogetherAreSent()
        {
            LogIn();
            OpenChatWithBen();
            // Three files are queued before the picker opens, so one pick returns all three and
            // the multi-image screen is shown.
            _phone.Run($"pick {Photo("one.png", 40, 30)}");
            _phone.Run($"pick {Photo("two.png", 30, 40)}");
            _phone.Run($"pick {Photo("three.png", 20, 20)}");
            _phone.Run("tap attachmentLabel");
            _phone.Run("tap icon-f2e9");
            Until("== MultiImageInfoView");
            _phone.Run("tap icon-f12c");

            // the chat (the screen's top layer) shows three photos sent
            var sent = new Regex(@"item: Ada Mokoena \| [^|\n]+ \| icon-f12c");
            // Only the text before the first "\n== " is kept, which is the top layer.
            var chat = _phone.Screen().Split("\n== ")[0];
            // Polls up to 60 times at 0.5 s until three sent photos are counted.
            for (var i = 0; i < 60 && sent.Matches(chat).Count < 3; i++)
            {
                chat = _phone.Run("wait 0.5").Split("\n== ")[0];
            }
            Assert.Equal(3, sent.Matches(chat).Count);
            // Three photos, each stored with its thumbnail, give six "img-" files.
            Assert.Equal(6, _server.State.Files.Keys.Count(k => k.StartsWith("img-")));
        }

        [Fact]
        public void AnImageOpensFullScreenAndIsSavedToThePhone()
        {
            LogIn();
            OpenChatWithBen();
            SendPhoto("wrist.png", "Left wrist");
            _phone.Run("tap Left wrist");
            Until("== ImageDisplayView");
            _phone.Run("tap icon-f193");
            _phone.Run("tap Yes, I'm Sure");

            // Saved pictures are expected in the app's own folder under Pictures in the phone's
            // HOME storage.
            var pictures = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "storage", "Pictures", "Lanveria");
            // Waits up to about 10 s (20 × 0.5 s) for the folder to exist with at least one file
            // in it.
            for (var i = 0; i < 20 && !(Directory.Exists(pictures) && Directory.GetFiles(pictures).Any()); i++)
            {
                _phone.Run("wait 0.5");
            }
            // `Single` requires exactly one saved file.
            using var saved = SKBitmap.Decode(Directory.GetFiles(pictures).Single());
            // The saved file keeps the 40×30 size `SendPhoto` gave the photo.
            Assert.Equal((40, 30), (saved.Width, saved.Height));
        }

        [Fact]
        public void APinnedImageShowsInThePinsAndUnpinningTakesItOut()
        {
            LogIn();
            OpenChatWithBen();
            SendPhoto("wrist.png", "Left wrist");
            _phone.Run("tap Left wrist");
            Until("== ImageDisplayView");
            _phone.Run("tap icon-f403");
            _phone.Run("type Pin title Wrist xray");
            _phone.Run("tap icon-f12c");
            Until("icon-f404");
            // Exactly one pin must exist on the server, with the typed title as its caption.
            Assert.Equal("Wrist xray", (string)Assert.Single(_server.State.Pins).Request["caption"]);

            _phone.Run("back");
            _phone.Run("tap icon-f1d9");
            _phone.Run("tap Pinned Media");
            Until("== GalleryView");
            // the pins gallery shows each pin as its picture alone: an item without text
            _phone.Run("tap ");
            Until("label: Wrist xray");
            _phone.Run("tap icon-f404");
            _phone.Run("tap OK");

            Until("removed pinned media titled Wrist xray");
            // Confirming the unpin must remove the pin from the server as well as from the screen.
            Assert.Empty(_server.State.Pins);
        }

        [Fact]
        public void ANotePinnedFromAPatientChatShowsInTheCaseEventsAndIsUnpinned()
        {
            LogIn();
            // the case is opened through the app's own manager: creating one on the Care tab is a job of its own
            Ioc.Get<PatientGroupChannelManager>().OpenPatientGroupChannel("net-general", "J. Dube", "MRN 4471", "Chest pain", new List<string> { "user-ben" }, new List<string> { "user-ada" }, null).Wait();
            Until("J. Dube");
            _phone.Run("tap J. Dube");
            // the server has opened the case: the members' note is in its chat
            Until("have been added to the group");
            _phone.Run("type messageEditor Troponin pending");
            _phone.Run("tap cameraLabel");
            Until("| Troponin pending |");
            _phone.Run("hold Troponin pending");
            _phone.Run("tap Append to Case Events");
            Until("pinned new media to the case file with the caption Troponin pending");
            // The pin is of a text message, which the server records with the media type
            // "text/strings".
            Assert.Equal("text/strings", (string)Assert.Single(_server.State.Pins).Request["media_type"]);

            _phone.Run("tap J. Dube");
            _phone.Run("tap Case Events");
            // The case events list the pinned note with its author.
            Until("Troponin pending | - Ada Mokoena");
            _phone.Run("tap Troponin pending");
            Until("== ImageDisplayView");
            _phone.Run("tap icon-f404");
            _phone.Run("tap OK");

            Until("removed media from the case file with the caption Troponin pending");
            // Unpinning from the case events must empty the server's pins.
            Assert.Empty(_server.State.Pins);
        }

        /// <summary>
        /// Starts a one-to-one chat with the second test user from the new-chat menu, and waits for
        /// that chat's opening line.
        /// </summary>
        private void OpenChatWithBen()
        {
            _phone.Run("tap icon-f419");
            _phone.Run("tap Private Message");
            Until("Ben Naidoo");
            _phone.Run("tap Ben Naidoo");
            Until("You are talking to Ben Naidoo");
        }

        /// <summary>Takes a photo with the camera (the file queued for it) and sends it with the caption.</summary>
        private void SendPhoto(string name, string caption)
        {
            // The PNG is queued first so that the camera tap returns it.
            _phone.Run($"pick {Photo(name, 40, 30)}");
            _phone.Run("tap cameraLabel");
            Until("== ImageInfoView");
            _phone.Run($"type Caption {caption}");
            _phone.Run("tap icon-f12c");
            // Returns only once the caption is shown with the sent icon, so the caller can tap the
            // photo straight away.
            Until($"{caption} | icon-f12c");
        }

        /// <summary>A small PNG of one colour in the phone's HOME.</summary>
        private static string Photo(string name, int width, int height)
        {
            // Written into the phone's HOME. An existing file of the same name is overwritten.
            var path = Path.Combine(Environment.GetEnvironmentVariable("HOME"), name);
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.SteelBlue);
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                {
                    File.WriteAllBytes(path, data.ToArray());
                }
            }
            return path;
        }
    }
}

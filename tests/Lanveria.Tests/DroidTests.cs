/*
 * Tests the Android platform classes: token storage with its failover, clearing stored data, image
 * compression and thumbnails, the file system, push handling and the web view renderer. Tests that
 * touch files run inside WithHome, which points HOME at a fresh temp folder holding a Documents
 * subfolder, then restores the old value and deletes the folder even when the test throws. The
 * push test builds the app core through CoreFixture, opens a group channel and checks the
 * notifications shown and the badge count. DroidServerTests shares one ServerFixture across its
 * class to check that a token refresh registers the device on the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using AndroidX.Core.App;
using Firebase.Messaging;
using Lanveria.Forms;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.ViewManagement;
using Lanveria.XamarinForms.Controls.Renderers;
using Newtonsoft.Json;
using Lanveria.Forms.Droid.Renderers;
using Lanveria.Forms.Droid.Services;
using Lanveria.Mobile.Droid.Infrastructure;
using SkiaSharp;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>Lanveria.Droid's platform classes on the Android stand-ins, each with its own HOME (the app's data folder).</summary>
    public class DroidTests
    {
        /// <summary>
        /// The test gets the folder path so it can put files there, and the recursive delete
        /// removes whatever it left behind.
        /// </summary>
        private static void WithHome(Action<string> test)
        {
            var saved = Environment.GetEnvironmentVariable("HOME");
            var home = Path.Combine(Path.GetTempPath(), "droid-" + Guid.NewGuid().ToString("N"));
            // The app's files folder (.NET's Personal folder), which the phone makes before the app starts.
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                test(home);
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", saved);
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void TokenStoreFallsBackToPreferencesWhileTheKeystoreFailsAndReadsBack()
        {
            WithHome(home =>
            {
                // The keystore's file can't be written: a folder stands in its place.
                var keystore = Directory.CreateDirectory(Path.Combine(home, ".lanveria", "securestorage.json"));
                // The store is created after the blocking folder exists, so its first save runs
                // into the unwritable keystore.
                var store = new AndroidUserTokenStoreWithFailover();

                store.SaveToken("user-1", "token-1");
                store.SaveEntry("DBOT", "2");

                Assert.Equal("user-1", store.GetUsername());
                Assert.Equal("token-1", store.GetPassword());
                Assert.Equal("2", store.GetEntry("DBOT"));
                // A separate preferences store reading the user back shows the value really was
                // written to preferences.
                Assert.Equal("user-1", new AndroidSharedPreferencesUserTokenStore().GetUsername());

                // With the keystore back, a save lands there and the preferences copy is dropped.
                keystore.Delete();
                store.SaveToken("user-2", "token-2");

                Assert.Equal("token-2", store.GetPassword());
                // The null from a fresh preferences store shows the fallback copy was removed once
                // the keystore save succeeded.
                Assert.Null(new AndroidSharedPreferencesUserTokenStore().GetUsername());
            });
        }

        [Fact]
        public void RemovingTheProfileForgetsTheCurrentUser()
        {
            WithHome(home =>
            {
                // The failover store is bound so CurrentUserInfo and the assertion read and write
                // the same storage.
                Ioc.ClearDown().Bind<UserTokenStore>().To<AndroidUserTokenStoreWithFailover>();
                CurrentUserInfo.SaveUserInfo(new CurrentUserInfo { UserId = "user-1" }).Wait();

                new ClearDataService().Execute().Wait();

                // After clearing, the "CurrentUserInfo" entry is gone from the bound token store.
                Assert.Null(Ioc.Get<UserTokenStore>().GetEntry("CurrentUserInfo"));
            });
        }

        [Fact]
        public void MainImageIsCompressedUnderTheDefaultSizeAndTurnedUpright()
        {
            WithHome(home =>
            {
                // Landscape: left half red, right half blue, with noise so the best quality is too large.
                var random = new Random(1);
                using var source = new SKBitmap(2400, 1600);
                for (var y = 0; y < source.Height; y++)
                {
                    for (var x = 0; x < source.Width; x++)
                    {
                        // The noise is 0 to 59, so on the left red runs 195 to 254 while green and
                        // blue stay at 59 or below, and the right side mirrors this with blue.
                        var n = (byte)random.Next(60);
                        source.SetPixel(x, y, x < source.Width / 2 ? new SKColor((byte)(195 + n), n, n) : new SKColor(n, n, (byte)(195 + n)));
                    }
                }
                var path = Path.Combine(home, "photo.jpg");
                using (var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Jpeg, 100))
                {
                    File.WriteAllBytes(path, data.ToArray());
                }
                // The precondition is that the source is over 81920 bytes (80 KB), so a passing
                // result shows the compression really made it smaller.
                Assert.True(new FileInfo(path).Length > 81920);

                var result = AndroidImageCompression.LoadAndCompressMainImage(path,
                    ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(700, 700), 90);

                Assert.True(result.Length <= 81920);
                using var image = SKBitmap.Decode(result);
                // The 2400 by 1600 landscape source comes out as 800 by 1200 portrait, and the
                // pixel checks find red at the top and blue at the bottom, so the left half ended
                // up on top.
                Assert.Equal((800, 1200), (image.Width, image.Height));
                Assert.True(image.GetPixel(400, 100).Red > 150);
                Assert.True(image.GetPixel(400, 1100).Blue > 150);
            });
        }

        [Fact]
        public void FileSystemWritesAppendsAndReadsUnderHome()
        {
            WithHome(home =>
            {
                var fileSystem = new AndroidFileSystem();

                // Only the file name counts: every file lives in the app's data folder.
                Assert.True(fileSystem.SaveFileByName("../elsewhere/notes.txt", Encoding.UTF8.GetBytes("first")));
                fileSystem.AppendTextLineToFile("notes.txt", " second");

                // Reading the file straight from HOME/Documents shows where the relative name was
                // stored.
                Assert.Equal("first second", File.ReadAllText(Path.Combine(home, "Documents", "notes.txt")));
                Assert.Equal("first second", Encoding.UTF8.GetString(fileSystem.GetFileByName("notes.txt")));
                // "first second" is 12 bytes in UTF-8.
                Assert.Equal(12, fileSystem.GetFileSize("notes.txt"));

                fileSystem.SaveFileByName("big.txt", new byte[2048]);
                fileSystem.DeleteFileIfLargerThanKb("notes.txt", 1);
                // With a 1 KB limit, the 2048-byte file is deleted and the 12-byte file is kept.
                fileSystem.DeleteFileIfLargerThanKb("big.txt", 1);

                Assert.True(fileSystem.FileExistsWithName("notes.txt"));
                Assert.False(fileSystem.FileExistsWithName("big.txt"));
            });
        }
    
        [Fact]
        public void ThumbnailIsOneHundredThirtyPixelsOnItsLongSide()
        {
            using var source = new SKBitmap(400, 200);
            using var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Jpeg, 90);

            using var thumbnail = SKBitmap.Decode(new ImageUtilsService().Thumbnail(data.ToArray(), false));

            // The 400 by 200 source is scaled by 130/400, so its long side becomes 130 and its
            // short side 65.
            Assert.Equal((130, 65), (thumbnail.Width, thumbnail.Height));
        }

        [Fact]
        public async Task PushForAChannelNotOnScreenIsNotifiedAndBadgedButNotForTheChannelOnScreen()
        {
            using var core = new CoreFixture();
            var menu = core.Start<ChannelMenuManager>();
            // Every API call is answered with ok, so opening the group succeeds locally.
            core.Api.Reply = (uri, body) => new RestResponse { IsSuccessStatusCode = true, StatusCode = HttpStatusCode.OK, Response = "{\"ok\":true}" };
            var opened = await core.Start<PrivateGroupChannelManager>().OpenPrivateGroupChannel(CoreFixture.NetworkId, "Ward round", "rounds", new List<string> { "me" }, new List<string> { "me" });
            var keys = LanveriaRsaEncryption.CreateRsaKeyPair();
            // The reply's client_id is the local channel's id, so the core matches the server's
            // confirmation to it and gives it the server id "g1".
            var reply = "{\"payload\":{\"cnl_id\":\"g1\",\"grp_name\":\"Ward round\",\"net_id\":\"net1\",\"topic\":\"rounds\",\"client_id\":\"" + opened.Channel.Id
                + "\",\"cnl_ack_id\":\"g1ack\",\"cnl_brd_id\":\"g1brd\",\"cnl_enc_private_key\":" + JsonConvert.ToString(keys.PrivateKey) + ",\"cnl_enc_public_key\":" + JsonConvert.ToString(keys.PublicKey) + "}}";
            core.Get<ChannelMessageForwarder>().ForwardMessageAsEvent(typeof(OpenPrivateGroupChannelResponseMessage), reply.DecodeMessage<OpenPrivateGroupChannelResponseMessage>());
            // Polls until the menu lists the channel under its server id, because the forwarded
            // event is handled later.
            Assert.NotNull(CoreFixture.Until(() => menu.Channels.FirstOrDefault(n => n.ServerChannelId == "g1"), n => n != null));
            ApplicationViewState.ActivityShown();
            var service = new LanveriaGcmListenerService();
            RemoteMessage Push(int badge) => new RemoteMessage(new Dictionary<string, string>
            {
                ["cid"] = "g1", ["badge"] = badge.ToString(), ["android_channel_id"] = "lanveria", ["content"] = "Bed 4 needs a review",
                ["action"] = "message", ["title"] = "Ward round", ["sound"] = "default"
            });

            // With the channel on screen, the push shows no notification, yet the badge still
            // takes the push's count.
            App.SetCurrentlyVisibleChannel(opened.Channel.Id);
            // Clearing first leaves Shown holding only the notifications from this test.
            new LocalNotificationManager().ClearNotifications(null);
            service.OnMessageReceived(Push(2));
            Assert.Empty(NotificationManagerCompat.Shown);
            Assert.Equal(2, XamarinShortcutBadger.ShortcutBadger.Count);

            App.ClearCurrentlyVisibleChannel();
            service.OnMessageReceived(Push(3));
            // Once no channel is visible, the next push shows exactly one notification carrying
            // its content, and the badge moves to 3.
            Assert.Equal("Bed 4 needs a review", NotificationManagerCompat.Shown.Values.Single().Text);
            Assert.Equal(3, XamarinShortcutBadger.ShortcutBadger.Count);
        }

        [Fact]
        public void AWebPageWithScriptsEnabledStillTellsWhenItHasLoadedAndGetsTheScript()
        {
            // Forms has to be initialised before the control and its renderer are created.
            Xamarin.Forms.Forms.Init(new Android.App.Activity(), null);
            var page = new ExtendedWebViewControl { Uri = "https://forms.test/f1", JavaEnabled = true, CustomHeaders = new Dictionary<string, string> { ["Authorization"] = "Bearer t" } };
            var loaded = new List<string>();
            page.EnhancedWebViewLoadCompleted += (sender, url) => loaded.Add(url);
            var renderer = new CustomWebViewRenderer(new Android.App.Activity());

            // Attaching the element here raises the load-completed event with the page's Uri and
            // evaluates the script that contains invokeCSharpAction.
            renderer.SetElement(page);

            Assert.Equal(new[] { "https://forms.test/f1" }, loaded);
            Assert.Contains(renderer.Control.EvaluatedScripts, script => script.Contains("invokeCSharpAction"));
        }
    }

    public class DroidServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _fixture;

        public DroidServerTests(ServerFixture fixture) => _fixture = fixture;

        [Fact]
        public async Task TokenRefreshRegistersTheDeviceWithTheServer()
        {
            await _fixture.LoginAs("ada.mokoena@lanveria.test");
            // Marks the database as open before the refresh runs.
            Ioc.SetDBOpen();

            new LanveriaIdListenerService().OnTokenRefresh();

            // The server keeps the token with a "firebase-" prefix.
            var token = "firebase-" + Firebase.Iid.FirebaseInstanceId.Instance.Token;
            // Registration happens later, so the server state is polled until the token appears.
            Assert.True(CoreFixture.Until(() => _fixture.Server.State.UserByEmail("ada.mokoena@lanveria.test").DeviceTokens.Contains(token), registered => registered));
        }
    }
}

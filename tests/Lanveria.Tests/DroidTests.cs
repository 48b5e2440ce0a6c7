using System;
using System.IO;
using System.Text;
using Lanveria.Forms.Droid.Services;
using Lanveria.Mobile.Droid.Infrastructure;
using SkiaSharp;
using Xunit;

namespace Lanveria.Tests
{
    /// <summary>003's platform classes on the Android stand-ins, each with its own HOME (the app's data folder).</summary>
    public class DroidTests
    {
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
                var store = new AndroidUserTokenStoreWithFailover();

                store.SaveToken("user-1", "token-1");
                store.SaveEntry("DBOT", "2");

                Assert.Equal("user-1", store.GetUsername());
                Assert.Equal("token-1", store.GetPassword());
                Assert.Equal("2", store.GetEntry("DBOT"));
                Assert.Equal("user-1", new AndroidSharedPreferencesUserTokenStore().GetUsername());

                // With the keystore back, a save lands there and the preferences copy is dropped.
                keystore.Delete();
                store.SaveToken("user-2", "token-2");

                Assert.Equal("token-2", store.GetPassword());
                Assert.Null(new AndroidSharedPreferencesUserTokenStore().GetUsername());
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
                        var n = (byte)random.Next(60);
                        source.SetPixel(x, y, x < source.Width / 2 ? new SKColor((byte)(195 + n), n, n) : new SKColor(n, n, (byte)(195 + n)));
                    }
                }
                var path = Path.Combine(home, "photo.jpg");
                using (var data = SKImage.FromBitmap(source).Encode(SKEncodedImageFormat.Jpeg, 100))
                {
                    File.WriteAllBytes(path, data.ToArray());
                }
                Assert.True(new FileInfo(path).Length > 81920);

                var result = AndroidImageCompression.LoadAndCompressMainImage(path,
                    ImageResizeFunctions.GetFunctionResizeMaintainAspectRatio(700, 700), 90);

                Assert.True(result.Length <= 81920);
                using var image = SKBitmap.Decode(result);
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

                Assert.Equal("first second", File.ReadAllText(Path.Combine(home, "Documents", "notes.txt")));
                Assert.Equal("first second", Encoding.UTF8.GetString(fileSystem.GetFileByName("notes.txt")));
                Assert.Equal(12, fileSystem.GetFileSize("notes.txt"));

                fileSystem.SaveFileByName("big.txt", new byte[2048]);
                fileSystem.DeleteFileIfLargerThanKb("notes.txt", 1);
                fileSystem.DeleteFileIfLargerThanKb("big.txt", 1);

                Assert.True(fileSystem.FileExistsWithName("notes.txt"));
                Assert.False(fileSystem.FileExistsWithName("big.txt"));
            });
        }
    }
}

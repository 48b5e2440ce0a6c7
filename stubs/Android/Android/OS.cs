// Stand-in for Android's API: Android.OS (Build as one fixed test phone, Environment over real folders under $HOME, StatFs, Bundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static string Brand => "lanveria";
        public static string Device => "testphone";
        public static string Display => "testphone-1";
        public static string Manufacturer => "Lanveria";
        public static string Model => "Test Phone";
        public static string Product => "testphone";
        public static string User => "android";

        public static class VERSION
        {
            /// <summary>
            /// A fixed API level and release, whatever the host is.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
        }
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
    }

    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var value) ? value as string : null;

        public void PutBoolean(string key, bool value) => _values[key] = value;

        public bool GetBoolean(string key) => _values.TryGetValue(key, out var value) && value is bool b && b;

        public bool ContainsKey(string key) => _values.ContainsKey(key);
    }

    /// <summary>The phone's storage: folders under $HOME (external storage is $HOME/storage).</summary>
    public static class Environment
    {
        public static string DirectoryPictures => "Pictures";
        public static string DirectoryDownloads => "Download";

        internal static string Home => System.Environment.GetEnvironmentVariable("HOME")
            ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);

        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(Home, "storage"));

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Path.Combine(Home, "storage", type ?? string.Empty).TrimEnd('/'));
        }
    }

    /// <summary>File system figures of the drive that holds the path.</summary>
    public class StatFs : Java.Lang.Object
    {
        /// <summary>
        /// A fixed 4096-byte block, not the file system's real block size as on Android.
        /// </summary>
        private const long Block = 4096;
        private readonly DriveInfo _drive;

        public StatFs(string path)
        {
            var full = Path.GetFullPath(path);
            // The drive whose root is the longest prefix of the full path. First throws when no
            // drive matches.
            _drive = DriveInfo.GetDrives()
                .Where(d => full.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .First();
        }

        public long AvailableBytes => _drive.AvailableFreeSpace;
        public long BlockSizeLong => Block;
        public long BlockCountLong => _drive.TotalSize / Block;
        public long AvailableBlocksLong => _drive.AvailableFreeSpace / Block;
        public long FreeBlocksLong => _drive.TotalFreeSpace / Block;

        [Obsolete]
        public int BlockSize => (int)Block;
        [Obsolete]
        public int BlockCount => (int)Math.Min(int.MaxValue, BlockCountLong);
        [Obsolete]
        public int AvailableBlocks => (int)Math.Min(int.MaxValue, AvailableBlocksLong);
        [Obsolete]
        public int FreeBlocks => (int)Math.Min(int.MaxValue, FreeBlocksLong);
    }
}

/*
 * Gathers diagnostic text about the Android platform, the device's memory and storage, the app's
 * two SQLite databases and its media space. Each report method fills a StringBuilder inside a try
 * block; on an exception it logs the error and still returns whatever lines were appended before
 * the failure. GetDeviceInformation supplies the structured figures that
 * GetPlatformDeviceInformation formats. It reads RAM from the current activity's ActivityManager,
 * storage from StatFs, and finds a removable card by scanning the kernel mount table.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Java.IO;
using Plugin.CurrentActivity;
using Lanveria.Forms.Droid.Services;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Helpers.Async;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using IOException = System.IO.IOException;



namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidPlatformInfo : PlatformInfo
    {
        public string GetPlatformType()
        {
            return "Android";
        }

        /// <summary>
        /// Produces text such as "Version=2.3.1:::VersionCode=57", reading the running app's
        /// package info twice.
        /// </summary>
        public string GetPlatformVersion()
        {
            return $"Version={Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName}" +
                   $":::VersionCode={Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionCode}";
        }

        /// <summary>
        /// Puts each Build field on its own line; if any step throws, the lines appended so far are
        /// still returned.
        /// </summary>
        public string GetPlatformDetails()
        {
            StringBuilder b = new StringBuilder();
            try
            {
                
                b.AppendLine("Brand:" + Build.Brand);
                b.AppendLine("Device:" + Build.Device);
                b.AppendLine("Display:" + Build.Display);
                b.AppendLine("Manufacturer:" + Build.Manufacturer);
                b.AppendLine("Model:" + Build.Model);
                b.AppendLine("Product:" + Build.Product);
                b.AppendLine("User:" + Build.User);
                b.AppendLine("SdkInt:" + Build.VERSION.SdkInt.ToString());
                b.AppendLine($"AreNotificationsEnabled:{NotificationManagerCompat.From(Android.App.Application.Context).AreNotificationsEnabled()}");

            }
            catch (Exception e)
            {
                LogManager.Error(e?.Message, e);
            }

            return b.ToString();
        }

        /// <summary>
        /// Formats the values from GetDeviceInformation, which does not catch. A failure there is
        /// logged here and yields only the lines appended before it.
        /// </summary>
        public string GetPlatformDeviceInformation()
        {
            StringBuilder b = new StringBuilder();
            try
            {
                var info = GetDeviceInformation();

                b.AppendLine("Device Information");
                b.AppendLine("Memory:");
                b.AppendLine($"TotalRam:{info.TotalMainMemory}");
                b.AppendLine($"AvailableRam:{info.AvailableMainMemory}");
                b.AppendLine($"LowRam:{info.IsLowMainMemory}");
                b.AppendLine("Storage");
                b.AppendLine($"Internal Total:{info.TotalInternalStorage}");
                b.AppendLine($"Internal Available:{info.AvailableInternalStorage}");
                b.AppendLine($"Internal Free:{info.FreeInternalStorage}");
                b.AppendLine($"External Total:{info.TotalRemovableExternalStorage}");
                b.AppendLine($"External Available:{info.AvailableRemovableExternalStorage}");
                b.AppendLine($"External Free:{info.FreeRemovableExternalStorage}");
            }
            catch (Exception e)
            {
                LogManager.Error(e?.Message, e);
            }

            return b.ToString();
        }

        /// <summary>
        /// Reports file size and SQLite page statistics for two databases, plus media space. Page
        /// size times page count gives the database size in pages, and freelist_count is the number
        /// of unused pages.
        /// </summary>
        public string GetAppMetaInformation()
        {
            var b = new StringBuilder();
            try
            {
                // FileInfo.Length throws if the database file is missing, which sends control to
                // the catch with only the lines written so far.
                var db = new FileInfo(OSAppSetup.GetDbPath());
                b.AppendLine("Application Information");
                b.AppendLine($"Main Db File Size:{db.Length}");

                var connectionMain = Ioc.Get<IDatabaseConnection>();
                if (connectionMain != null)
                {
                    var pageSizeMain = connectionMain.Connection.ExecuteScalar<int>("PRAGMA page_size");
                    var pageCountMain = connectionMain.Connection.ExecuteScalar<int>("PRAGMA page_count");
                    var freelistCountMain = connectionMain.Connection.ExecuteScalar<int>("PRAGMA freelist_count");
                    b.AppendLine($"Main Db Page Size:{pageSizeMain}");
                    b.AppendLine($"Main Db Page Count:{pageCountMain}");
                    b.AppendLine($"Main Db Freelist Count:{freelistCountMain}");
                }

                var dbmessage = new FileInfo(OSAppSetup.GetDbMessageRecipientPath());
                b.AppendLine($"Ack Db File Size:{dbmessage.Length}");

                // Resolves a second connection by passing a Ninject parameter named MR with value
                // "true", not inherited by nested resolutions.
                var connectionMessage = Ioc.Get<IDatabaseConnection>(new Ninject.Parameters.Parameter("MR", "true", false));
                if (connectionMessage != null)
                {
                    var pageSizeMessage = connectionMessage.Connection.ExecuteScalar<int>("PRAGMA page_size");
                    var pageCountMessage = connectionMessage.Connection.ExecuteScalar<int>("PRAGMA page_count");
                    var freelistCountMessage = connectionMessage.Connection.ExecuteScalar<int>("PRAGMA freelist_count");
                    b.AppendLine($"Ack Db Page Size:{pageSizeMessage}");
                    b.AppendLine($"Ack Db Page Count:{pageCountMessage}");
                    b.AppendLine($"Ack Db Freelist Count:{freelistCountMessage}");
                }

                var mediaservice = Ioc.Get<MediaService>();
                // Blocks the calling thread until the asynchronous space query completes.
                var mediaInfo = AsyncHelper.RunSync(() => mediaservice.Space());
                b.AppendLine();
                b.AppendLine("Media Information");
                b.AppendLine($"Thumb File Size:{mediaInfo.Thumbnails}");
                b.AppendLine($"Content File Size:{mediaInfo.Content}");

            }
            catch (Exception e)
            {
                LogManager.Error(e?.Message, e);
            }


            return b.ToString();
        }


        /// <summary>
        /// RAM figures come from the current activity's ActivityManager, so a current activity must
        /// exist; storage figures come from StatFs. Exceptions are not caught here.
        /// </summary>
        public PlatformDeviceInformation GetDeviceInformation()
        {
            PlatformDeviceInformation result = new PlatformDeviceInformation();

            //ram information
            var activityManager = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.GetSystemService((Context.ActivityService)) as ActivityManager;
            var memoryInfo = new ActivityManager.MemoryInfo();
            activityManager.GetMemoryInfo(memoryInfo);
            result.AvailableMainMemory = memoryInfo.AvailMem;
            result.IsLowMainMemory = memoryInfo.LowMemory;
            result.TotalMainMemory = memoryInfo.TotalMem;

            // The "internal" figures are measured at the root of primary shared storage, returned
            // by GetExternalStoragePublicDirectory with an empty type.
            PlatformStorageInfo internalStats = GetStorageInformation(Environment.GetExternalStoragePublicDirectory("").ToString());
            result.TotalInternalStorage = internalStats.TotalSpace;
            result.AvailableInternalStorage = internalStats.AvailableSpace;
            result.FreeInternalStorage = internalStats.FreeSpace;
            
            // An empty path means no removable card was found, so all its figures are reported as
            // zero and both flags as false.
            string removableExternalPath = RemovableStoragePath();
            if (string.IsNullOrEmpty(removableExternalPath))
            {
                result.HasRemovableExternalStorage = false;
                result.CanWriteRemovableExternalStorage = false;
                result.TotalRemovableExternalStorage = 0;
                result.FreeRemovableExternalStorage = 0;
                result.AvailableRemovableExternalStorage = 0;
            }
            else
            {
                
                result.HasRemovableExternalStorage = true;
                bool writeable = this.IsWriteable(removableExternalPath);
                result.CanWriteRemovableExternalStorage = writeable;

                PlatformStorageInfo externalStats = GetStorageInformation(removableExternalPath);
                result.TotalRemovableExternalStorage = externalStats.TotalSpace;
                result.FreeRemovableExternalStorage = externalStats.FreeSpace;
                result.AvailableRemovableExternalStorage = externalStats.AvailableSpace;
            }

            return result;
        }

        
        /// <summary>
        /// Multiplies block counts by block size to get total, available and free bytes. Available
        /// counts only blocks usable by ordinary apps, while free also includes reserved blocks.
        /// </summary>
        protected PlatformStorageInfo GetStorageInformation(string path)
        {
            DriveInfo[] allDrives = DriveInfo.GetDrives();
            PlatformStorageInfo result = new PlatformStorageInfo();
            
            //Find StatFS
            StatFs statFs = new StatFs(path);
            long totalStorage = 0;
            long blockSize;
            long freeStorage = 0;
            long availableStorage = 0;

            // The Long getters exist from API 18 on. Older devices use the int getters, each cast
            // to long before multiplying; for example, 1,000,000 blocks of 4096 bytes then give
            // 4,096,000,000 instead of overflowing int.
            if ((int)Build.VERSION.SdkInt >= 18)
            {
                 blockSize = statFs.BlockSizeLong;
                 totalStorage = statFs.BlockCountLong * statFs.BlockSizeLong;
                 availableStorage = statFs.AvailableBlocksLong * statFs.BlockSizeLong;
                 freeStorage = statFs.FreeBlocksLong * statFs.BlockSizeLong;
            }
            else
            {
                //we are using less than sdk 18
#pragma warning disable CS0618 // Type or member is obsolete
                totalStorage = (long)statFs.BlockCount * (long)statFs.BlockSize;
                availableStorage = (long)statFs.AvailableBlocks * (long)statFs.BlockSize;
                freeStorage = (long)statFs.FreeBlocks * (long)statFs.BlockSize;
#pragma warning restore CS0618 // Type or member is obsolete
            }

            result.TotalSpace = totalStorage;
            result.AvailableSpace = availableStorage;
            result.FreeSpace = freeStorage;
            return result;
        }

        /// <summary>
        /// Scans /proc/mounts for a line mentioning storage, ext, sd and vfat, and returns its
        /// first space-separated token containing "/storage/". For the line "/dev/block/sdext
        /// /storage/sdcard1 vfat rw 0 0" it returns "/storage/sdcard1"; with no match it returns an
        /// empty string.
        /// </summary>
        private string RemovableStoragePath()
        {
            // Splitting on both \n and \r leaves empty entries, which the next filter removes
            // because they do not contain "storage".
            var mounts = File.ReadAllText("/proc/mounts").Split(new[] { '\n', '\r' }).ToList();

            mounts.RemoveAll(s => s.IndexOf("storage", StringComparison.OrdinalIgnoreCase) < 0);

            var externalStoragePath = mounts.FirstOrDefault(s => s.IndexOf("ext", StringComparison.OrdinalIgnoreCase) >= 0 &&
            s.IndexOf("sd", StringComparison.OrdinalIgnoreCase) >= 0 &&
            s.IndexOf("vfat", StringComparison.OrdinalIgnoreCase) >= 0);

            if (!string.IsNullOrWhiteSpace(externalStoragePath))
            {
                var tokens = externalStoragePath.Split(' ');
                var mountPoint = tokens.FirstOrDefault(s => s.IndexOf("/storage/", StringComparison.OrdinalIgnoreCase) >= 0);
                if (string.IsNullOrWhiteSpace(mountPoint))
                    return string.Empty;
                else
                    return $"{mountPoint}";
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns true only if a GUID-named test file can be both written and deleted in the
        /// folder; any exception yields false.
        /// </summary>
        private bool IsWriteable(string path)
        {
            bool result = false;
            try
            {
                string testFileName = $"{path}/{System.Guid.NewGuid()}.txt";
                File.WriteAllText(testFileName, "some test text");
                File.Delete(testFileName);
                result = true;
            }
            catch (Exception)
            {
                //eat it
            }
            return result;
        }



    }

}

/*
 * Maps bare file names onto the app's personal folder and wraps common file operations on them.
 * Most methods log and swallow exceptions, so callers get a neutral result (false, null or 0)
 * instead of an error. Every name-based method goes through GetQualifiedFilePath, which drops any
 * directory part of the name, so all such files share one flat folder. The two log paths are
 * resolved once into static fields and exposed to the platform interface through explicit
 * implementations. Temporary names are built either from the clock or from a fresh ShortGuid under
 * a Lanveria folder in external storage.
 */
using System;
using System.IO;
using Android.OS;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    public class AndroidFileSystem : PlatformFileSystem
    {
        /// <summary>
        /// Path.GetFileName keeps only the last segment, so "cache/a.bin" and "a.bin" both resolve
        /// to the same file in the personal folder.
        /// </summary>
        public string GetQualifiedFilePath(string filename)
        {
            return System.IO.Path.Combine(GetBaseDirectory(), System.IO.Path.GetFileName(filename));
        }


        /// <summary>
        /// Appends the text exactly as given, with no newline added; a failure is logged and not
        /// reported to the caller.
        /// </summary>
        public void AppendTextLineToFile(string filename, string textLine)
        {
            try
            {
                File.AppendAllText(GetQualifiedFilePath(filename), textLine);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Removes the file only when it is strictly larger than kb kibibytes. For kb = 512 the
        /// limit is 524288 bytes, so a 600000-byte file is deleted and a 524288-byte one is kept. A
        /// missing file is left alone.
        /// </summary>
        public void DeleteFileIfLargerThanKb(string filename, int kb)
        {
            try
            {
                if (File.Exists(GetQualifiedFilePath(filename)))
                {
                    if (new FileInfo(GetQualifiedFilePath(filename)).Length > kb * 1024)
                    {
                        File.Delete(GetQualifiedFilePath(filename));
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Returns 0 both for a missing file and after a logged error, so callers cannot tell those
        /// cases apart from an empty file.
        /// </summary>
        public long GetFileSize(string filename)
        {
            try
            {
                if (File.Exists(GetQualifiedFilePath(filename)))
                {
                    return new FileInfo(GetQualifiedFilePath(filename)).Length;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            return 0;
        }


        /// <summary>
        /// Computed on first access and then cached in this static field for the life of the
        /// process.
        /// </summary>
        private static string _primaryLogFilePath;
        public static string PrimaryLogFilePath
        {
            get
            {
                if (_primaryLogFilePath == null)
                {
                    _primaryLogFilePath =
                        Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "log.txt");
                }

                return _primaryLogFilePath;
            }
        }

        private static string _rolloverLogFilePath;
        public static string RolloverLogFilePath
        {
            get
            {
                if (_rolloverLogFilePath == null)
                {
                    _rolloverLogFilePath =
                        Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "log2.txt");
                }

                return _rolloverLogFilePath;
            }
        }


        /// <summary>
        /// Explicit interface implementations are needed because the static properties already use
        /// these names, and a class cannot declare a method and a property with the same name.
        /// </summary>
        string PlatformFileSystem.RolloverLogFilePath()
        {
            return RolloverLogFilePath;
        }

        string PlatformFileSystem.PrimaryLogFilePath()
        {
            return PrimaryLogFilePath;
        }

        private string GetBaseDirectory()
        {
            try
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }


        /// <summary>
        /// Checks the name only after it has been reduced to a bare file name in the personal
        /// folder; FileExistsWithFullPath is the variant for any other location.
        /// </summary>
        public bool FileExistsWithName(string filename)
        {
            try
            {
                return System.IO.File.Exists(GetQualifiedFilePath(filename));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        public bool FileExistsWithFullPath(string fullpath)
        {
            try
            {
                return System.IO.File.Exists(fullpath);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Returns true also when the file was not there, so true means only that no exception
        /// occurred.
        /// </summary>
        public bool DeleteFileByName(string filename)
        {
            try
            {
                if (File.Exists(GetQualifiedFilePath(filename)))
                {
                    File.Delete(GetQualifiedFilePath(filename));
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }


        /// <summary>
        /// Returns null if the file is missing or unreadable, after logging the error.
        /// </summary>
        public byte[] GetFileByName(string filename)
        {
            try
            {
                return File.ReadAllBytes(GetQualifiedFilePath(filename));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public bool SaveFileByName(string filename, byte[] data)
        {
            try
            {
                File.WriteAllBytes(GetQualifiedFilePath(filename), data);
                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Unlike the other helpers, these two do not catch, so a missing file or an I/O error is
        /// thrown to the caller. The caller owns and must dispose the returned reader or writer.
        /// The writer uses File.Create, which truncates an existing file.
        /// </summary>
        public StreamReader GetFileStreamReaderByName(string filename)
        {
            return new StreamReader(File.OpenRead(GetQualifiedFilePath(filename)));
        }

        public StreamWriter GetFileStreamWriterByName(string filename)
        {
            return new StreamWriter(File.Create(GetQualifiedFilePath(filename)));
        }


        /// <summary>
        /// A null prefix interpolates as empty, so the name is just the current tick count; with
        /// "img" it is "img" followed by the ticks. No extension or folder is added.
        /// </summary>
        public string GenerateTemporaryFileName(string prefix = null)
        {
            return $"{prefix}{DateTime.Now.Ticks}";
        }

        /// <summary>
        /// Creates the Lanveria folder at the external storage root if needed and returns a unique
        /// .jpg path in it; the file itself is not created.
        /// </summary>
        public string GetTempFileName(string prefix)
        {
            var path = System.IO.Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Lanveria");
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return System.IO.Path.Combine(path, prefix + ShortGuid.NewGuid() + ".jpg");
        }

        /// <summary>
        /// Same as GetTempFileName, but the Lanveria folder is placed under the public Pictures
        /// directory.
        /// </summary>
        public string GetCameraTempFileName(string prefix)
        {
            var path = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path, "Lanveria");
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return System.IO.Path.Combine(path, prefix + ShortGuid.NewGuid() + ".jpg");
        }
    }
}

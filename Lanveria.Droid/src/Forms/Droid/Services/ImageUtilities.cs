using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.IO;

namespace Lanveria.Forms.Droid.Services
{
    public static class ImageUtilities
    {
        private static Java.IO.File _externalImageFolder;
        public static Java.IO.File ExternalImageFolder
        {
            get
            {
                if (_externalImageFolder == null)
                {
                    _externalImageFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
                    // Images are kept in a "Lanveria" subfolder of the public pictures directory;
                    // that folder may not exist yet, so writers must create it.
                    _externalImageFolder = new Java.IO.File(_externalImageFolder, "Lanveria");
                }

                return _externalImageFolder;
            }
        }

        private static Java.IO.File _externalDownloadFolder;
        public static Java.IO.File ExternalDownloadFolder
        {
            get
            {
                if (_externalDownloadFolder == null)
                {
                    _externalDownloadFolder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads);
                }

                return _externalDownloadFolder;
            }
        }

        public static byte[] GetStreamContent(System.IO.Stream inputStream)
        {
            try
            {
                byte[] output;
                byte[] buffer = new byte[16 * 1024]; // 16k
                using (MemoryStream ms = new MemoryStream())
                {
                    // Copy to stream
                    int read;
                    // Read returns 0 only at the end of the stream, so the loop copies every chunk
                    // of up to 16 KB; the input stream is read but not disposed, which leaves that
                    // to the caller.
                    while ((read = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }

                    // Return
                    output = ms.ToArray();
                }

                return output;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                // Any data copied before the failure is discarded.
                return null;
            }
        }

        public static Stream OpenInputStreamFromIntent(Activity activity, Android.Net.Uri uri)
        {
            try
            {
                return activity.ContentResolver.OpenInputStream(uri);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public static string GetFilename(Activity activity, Android.Net.Uri uri)
        {
            try
            {
                //try to extract the file name from the uri
                //does the uri have a filename in its last path segment?
                if (uri.ToString().StartsWith("file://"))
                {
                    return new Java.IO.File(uri.ToString()).Name;
                }
            }catch(Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            //otherwise just do the query ourselves
            try
            {
                // Content URIs are resolved through the _display_name column of the first row of
                // the query result.
                var cursor = activity.ContentResolver.Query(uri, null, null, null, null);
                var nameIndex = cursor.GetColumnIndex("_display_name");
                cursor.MoveToFirst();
                return cursor.GetString(nameIndex);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            return null;
        }

        public static long GetFileSize(Activity activity, Android.Net.Uri uri)
        {
            try
            {
                if (uri.ToString().StartsWith("file://"))
                {
                    // For file URIs the .NET size is tried first and then the Java size; a zero
                    // from both falls through to the content query.
                    var info = new FileInfo(uri.Path);
                    var size2 = info.Length;
                    if (size2 > 0)
                    {
                        return size2;
                    }
                    var file2 = new Java.IO.File(uri.ToString());
                    var l2 = file2.Length();
                    if (l2 > 0)
                    {
                        return l2;
                    }
                }
                var cursor = activity.ContentResolver.Query(uri, null, null, null, null);
                var sizeIndex = cursor.GetColumnIndex("_size");
                cursor.MoveToFirst();

                var size = cursor.GetLong(sizeIndex);

                if(size > 0)
                {
                    return size;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            return -1;
        }

        public static MimeType GetMimeType(Activity owner, Android.Net.Uri uri)
        {
            try
            {
                if (uri.ToString().StartsWith("file://"))
                {
                    // The extension passed to Mime.FromExtension includes its leading dot, for
                    // example ".pdf".
                    return Mime.FromExtension(System.IO.Path.GetExtension(new Java.IO.File(uri.ToString()).Name));
                }
            }catch(Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            try
            {
                // For content URIs the type string reported by the provider is converted instead.
                return Mime.FromMimeString(owner.ContentResolver.GetType(uri));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }

            return null;
        }
    }
}

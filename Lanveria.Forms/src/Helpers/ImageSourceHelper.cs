/*
 * Turns base64 text, byte arrays and streams into Xamarin.Forms image sources. Each source holds
 * its bytes and opens a new MemoryStream whenever the image is loaded, so it can be read more than
 * once. Bad base64 or a failed stream read yields null rather than an exception.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace Lanveria.Forms.Helpers
{
    public static class ImageSourceHelper
    {
        public static ImageSource GetIconFromBase64String(string iconAsBase64String)
        {
            try
            {
                if (iconAsBase64String == null)
                    return null;

                byte[] imageByteArray = Convert.FromBase64String(iconAsBase64String);
                return ImageSource.FromStream(() => new MemoryStream(imageByteArray));

            }
            catch (Exception)
            {
                // ignored
                return null;
            }
        }

        public static ImageSource GetImageSourceFromByteArray(byte[] byteArray)
        {
            if (byteArray.IsNull())
                return null;

            return ImageSource.FromStream(() => new MemoryStream(byteArray));
        }

        public static ImageSource GetImageSourceFromStream(Stream stream)
        {
            // Round-trips through base64 so that read and decode errors both end in null. The
            // stream is read from its current position to its end.
            return GetIconFromBase64String(GetBase64StringFromIcon(stream));
        }

        public static string GetBase64StringFromIcon(Stream iconStream)
        {
            try
            {
                return Convert.ToBase64String(ReadFully(iconStream));
            }
            catch (Exception)
            {
                // ignored
                return null;
            }
        }

        /// <summary>
        /// Unlike the other methods here, this one lets exceptions from the copy propagate to the
        /// caller.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}

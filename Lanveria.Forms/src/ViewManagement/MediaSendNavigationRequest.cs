/*
 * Navigation request holding one media item's bytes, file name and MIME type, each set once in the
 * constructor.
 */
using Lanveria.Mobile.Mothership.Domain.Media;

namespace Lanveria.Forms.ViewManagement
{
    public class MediaSendNavigationRequest : NavigationRequest
    {
        public byte[] MeadiaData { get; }

        public string Filename { get; }

        public MimeType MimeType { get; }

        /// <summary>
        /// The imageData argument becomes MeadiaData; only the array reference is stored, so later
        /// changes by the caller show through.
        /// </summary>
        public MediaSendNavigationRequest(byte[] imageData, string filename, MimeType mimeType)
        {
            MeadiaData = imageData;
            Filename = filename;
            MimeType = mimeType;
        }
    }
}

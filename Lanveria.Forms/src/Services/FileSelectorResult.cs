/*
 * Plain data holder for a selected file: its path, name, raw bytes and MimeType, unchecked.
 */
using Lanveria.Mobile.Mothership.Domain.Media;

namespace Lanveria.Forms.Services
{
    public class FileSelectorResult
    {
        public string FilePath { get; set; }
        public string Filename { get; set; }
        public byte[] Data { get; set; }
        public MimeType MimeType { get; set; }
    }
}

using Lanveria.Mobile.Mothership.Domain.Media;

namespace Lanveria.Forms.Models.Shared
{
    /// <summary>
    /// A picked or shared file waiting to be sent: its bytes, its name and its type.
    /// </summary>
    public class SendMediaDataModel
    {
        public SendMediaDataModel(byte[] mediaData, string filename, MimeType mimeType)
        {
            MediaData = mediaData;
            Filename = filename;
            MimeType = mimeType;
        }

        public byte[] MediaData { get; }

        public string Filename { get; }

        public MimeType MimeType { get; }
    }
}

/*
 * Links a channel message to a shared media item and keeps that item's MIME type string and file
 * name. All four values are plain settable properties.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class ChannelMessageSharedMedia
    {
        /// <summary>
        /// Leaves the strings null and the id 0, so callers fill them through the setters.
        /// </summary>
        public ChannelMessageSharedMedia() { }
        public ChannelMessageSharedMedia(string channelMessageId, int sharedMediaId, string mimeType, string filename)
        {
            ChannelMessageId = channelMessageId;
            SharedMediaId = sharedMediaId;
            MimeType = mimeType;
            Filename = filename;
        }
        public int SharedMediaId { get; set; }
        public string MimeType { get; set; }
        public string Filename { get; set; }
        public string ChannelMessageId { get; set; }
    }
}

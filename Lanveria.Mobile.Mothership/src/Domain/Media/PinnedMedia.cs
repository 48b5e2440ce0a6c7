/*
 * Pinned media entry tying a message and a channel to a shared media id and a title.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class PinnedMedia
    {
        /// <summary>
        /// Leaves Id at 0; a stored entry gets its id from the database row.
        /// </summary>
        public PinnedMedia(string messageId, string channelId, string title, int sharedMediaId)
        {
            MessageId = messageId;
            ChannelId = channelId;
            Title = title;
            SharedMediaId = sharedMediaId;
        }

        public int Id { get; set; }
        public string MessageId { get; set; }
        public string ChannelId { get; set; }
        public string Title { get; set; }
        public int SharedMediaId { get; set; }

        /// <summary>
        /// Copies all five fields from a stored PinnedMediaRecord; a null record throws on the
        /// first read.
        /// </summary>
        public PinnedMedia(PinnedMediaRecord record)
        {
            Id = record.Id;
            MessageId = record.MessageId;
            ChannelId = record.ChannelId;
            Title = record.Title;
            SharedMediaId = record.SharedMediaId;
        }
    }
}

/*
 * Pinned media entry with the same five stored fields as PinnedMedia, plus extra fields that the
 * inline note marks as not persisted. The constructor sets only the stored fields. Filename and
 * Caption can be set by callers, while IsDeleted can be changed only inside the class.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class PinnedMediaMessage
    {
        public PinnedMediaMessage(string messageId, string channelId, string title, int sharedMediaId)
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

        //------ virutal fields (not persisted)

        public string SenderUserId { get; }
        public string Filename { get; set; }
        public string Caption { get; set; }
        public DateTime TimeSent { get; }
        public DateTime TimeReceived { get; }
        public bool IsDeleted { get; private set; }


    }
}

/*
 * sqlite-net row for a pinned-media message in the ChannelPinnedMediaMessage table. It is keyed by
 * the string Id, with ChannelId indexed for per-channel lookups. State holds the enum name that
 * ChannelPinnedMediaMessage's constructor parses back.
 */
using System;
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    [Table("ChannelPinnedMediaMessage")]
    public class ChannelPinnedMediaMessageRecord
    {
        /// <summary>
        /// sqlite-net needs this parameterless constructor to create instances when it reads rows.
        /// </summary>
        public ChannelPinnedMediaMessageRecord()
        {

        }

        /// <summary>
        /// Argument order is id, the three channel and sender ids, both timestamps, then
        /// sharedMediaId, pinTitle and state; this differs from the domain class.
        /// </summary>
        public ChannelPinnedMediaMessageRecord(string id, string channelId, string serverChannelId, string senderUserId,
            DateTime timeSent, DateTime timeReceived, int sharedMediaId, string pinTitle, string state)
        {
            Id = id;
            SharedMediaId = sharedMediaId;
            PinTitle = pinTitle;
            State = state;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            TimeReceived = timeReceived;
        }


        [PrimaryKey]
        public string Id { get; set; }

        [Indexed]
        public string ChannelId { get; set; }

        public string ServerChannelId { get; set; }

        public string SenderUserId { get; set; }

        public DateTime TimeSent { get; set; }

        public DateTime TimeReceived { get; set; }

        public int SharedMediaId { get; set; }

        public string State { get; set; }

        public string PinTitle { get; set; }

    }
}

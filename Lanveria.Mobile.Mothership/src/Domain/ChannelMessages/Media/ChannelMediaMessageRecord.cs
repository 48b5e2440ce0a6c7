/*
 * Maps a media message to the SQLite table ChannelMediaMessage through sqlite-net. Id is the
 * primary key and ChannelId is indexed. State holds the enum name as text, and SharedMediaId is
 * stored as an integer. The empty constructor lets the library create instances when it reads
 * rows.
 */
using SQLite;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    [Table("ChannelMediaMessage")]
    public class ChannelMediaMessageRecord
    {
        public ChannelMediaMessageRecord()
        {
        }

        /// <summary>
        /// Same parameter order as ChannelMediaMessage's string-state constructor, so a row's
        /// values can be passed across in sequence.
        /// </summary>
        public ChannelMediaMessageRecord(string id, string channelId,
            string serverChannelId, string senderUserId, DateTime timeSent, DateTime timeReceived,
            string filename, string caption, string state, int sharedMediaId, bool isDeleted)
        {
            Id = id;
            State = state;
            SharedMediaId = sharedMediaId;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            TimeReceived = timeReceived;
            Filename = filename;
            Caption = caption;
            IsDeleted = isDeleted;
        }

        [PrimaryKey]
        public string Id { get; set; }
        public string State { get; set; }
        [Indexed]
        public string ChannelId { get; set; }
        public string ServerChannelId { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }

        public string Filename { get; set; }
        public string Caption { get; set; }
        public int SharedMediaId { get; set; }
        public bool IsDeleted { get; set; }

    }
}

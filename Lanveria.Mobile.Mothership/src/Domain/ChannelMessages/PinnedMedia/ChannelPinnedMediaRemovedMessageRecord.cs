/*
 * sqlite-net row in the ChannelPinnedMediaRemovedMessage table for an unpin notice, keyed by Id
 * and indexed on ChannelId. State holds the enum name that ChannelPinnedMediaRemovedMessage's
 * constructor parses back.
 */
using System;
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    [Table("ChannelPinnedMediaRemovedMessage")]
    public class ChannelPinnedMediaRemovedMessageRecord
    {
        /// <summary>
        /// sqlite-net needs this parameterless constructor to create instances when it reads rows.
        /// </summary>
        public ChannelPinnedMediaRemovedMessageRecord()
        {

        }

        /// <summary>
        /// originalPinnedMessageId comes second here; in the domain constructor it sits near the
        /// end, just before state.
        /// </summary>
        public ChannelPinnedMediaRemovedMessageRecord(string id, string originalPinnedMessageId, string channelId, string serverChannelId, string senderUserId,
            DateTime timeSent, DateTime timeReceived, string pinTitle, string state)
        {
            Id = id;
            OriginalPinnedMessageId = originalPinnedMessageId;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            TimeReceived = timeReceived;
            PinTitle = pinTitle;
            State = state;
        }


        [PrimaryKey]
        public string Id { get; set; }

        public string OriginalPinnedMessageId { get; set; }

        [Indexed]
        public string ChannelId { get; set; }

        public string ServerChannelId { get; set; }

        public string SenderUserId { get; set; }

        public DateTime TimeSent { get; set; }

        public DateTime TimeReceived { get; set; }

        public string State { get; set; }

        public string PinTitle { get; set; }
    }
}

/*
 * Maps an interactive message to the SQLite table ChannelInteractiveMessage through sqlite-net.
 * The empty constructor lets the library create instances when it reads rows. State holds the enum
 * name as text, and ChannelInteractiveMessage parses it back with Enum.Parse.
 */
using SQLite;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    [Table("ChannelInteractiveMessage")]
    public class ChannelInteractiveMessageRecord
    {
        public ChannelInteractiveMessageRecord()
        {
        }

        /// <summary>
        /// State comes third here but after the timestamps in ChannelInteractiveMessage's
        /// constructors, so positional arguments cannot be copied across unchanged.
        /// </summary>
        public ChannelInteractiveMessageRecord(string id, string channelId,
            string state, string serverChannelId, string senderUserId, string content, DateTime timeSent, DateTime timeReceived,
            bool isDeleted)
        {
            Id = id;
            State = state;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            Content = content;
            TimeSent = timeSent;
            TimeReceived = timeReceived;
            IsDeleted = isDeleted;
        }

        [PrimaryKey]
        public string Id { get; set; }
        public string State { get; set; }
        [Indexed]
        public string ChannelId { get; set; }
        public string ServerChannelId { get; set; }
        public string SenderUserId { get; set; }
        public string Content { get; set; }
        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }
        public bool IsDeleted { get; set; }
    }
}

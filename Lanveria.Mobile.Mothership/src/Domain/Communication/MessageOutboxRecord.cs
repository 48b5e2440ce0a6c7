/*
 * Maps a row of the SQLite table MessageOutbox: a queued message with its channel name, message
 * id, try count, publish flag, optional publish time token and priority; SQLite assigns ID on
 * insert.
 */
using SQLite;

#pragma warning disable RCS1110 // Declare type inside namespace.

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    [Table("MessageOutbox")]
    public class MessageOutboxRecord
    {
        [PrimaryKey, AutoIncrement] public int ID { get; set; }
        public string ChannelName { get; set; }
        public string Message { get; set; }
        public string MessageId { get; set; }
        public int NumberOfTries { get; set; }
        public bool HasSentOnPubnub { get; set; }
        public long? PublishedTimeToken { get; set; }
        public int Priority { get; set; }
    }
}

/*
 * SQLite row for the EventStreamListener table: an auto-numbered ID, a listener string and an
 * integer cursor position.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    [Table("EventStreamListener")]
    public class EventStreamListenerRecord
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }


        public string Listener { get; set; }


        public int CursorPosition { get; set; }
    }
}

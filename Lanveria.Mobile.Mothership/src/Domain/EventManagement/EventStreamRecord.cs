/*
 * SQLite row for the EventStream table: an auto-numbered ID plus event type and content strings.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    [Table("EventStream")]
    public class EventStreamRecord
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }


        public string EventType { get; set; }


        public string EventContent { get; set; }
    }
}

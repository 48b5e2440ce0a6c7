/*
 * Pairs an integer event id with a payload of any type T; both stay settable after construction.
 */
namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public class EventNotification<T>
    {
        public EventNotification(int eventId, T eventData)
        {
            EventId = eventId;
            EventData = eventData;
        }

        public int EventId { get; set; }

        public T EventData { get; set; }
    }
}

/*
 * Declares an event store that saves records and lists recent ones from a last checked id,
 * optionally filtered by type.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public interface EventRepository
    {
        EventStreamRecord SaveEvent(EventStreamRecord streamRecord);

        List<EventStreamRecord> GetRecentEvents(int lastCheckedId);

        List<EventStreamRecord> GetRecentEventsForMessageType(int lastCheckedId, string eventType);
    }
}

/*
 * Stores event records in a SQL table and reads back those after a caller-held ID cursor. Every
 * call takes the base class's _syncroot lock around the connection. Failures are logged and
 * swallowed: SaveEvent returns null and the readers return an empty list, so an empty result may
 * also mean an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Events
{
    public class EventSqlRepository : SqlRepositoryBase<EventStreamRecord>, EventRepository
    {
        public EventSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        public EventStreamRecord SaveEvent(EventStreamRecord streamRecord)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Insert(streamRecord);
                    return streamRecord;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<EventStreamRecord> GetRecentEvents(int lastCheckedId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The comparison is strict and ordered by ascending ID, so passing the last
                    // processed ID returns only newer events, oldest first; passing 0 returns
                    // every event with a positive ID.
                    return _connection.Table<EventStreamRecord>()
                        .Where(n => n.ID > lastCheckedId)
                        .OrderBy(n => n.ID)
                        .ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new List<EventStreamRecord>();
            }
        }

        public List<EventStreamRecord> GetRecentEventsForMessageType(int lastCheckedId, string eventType)
        {
            try
            {
                lock (_syncroot)
                {
                    // eventType must equal the stored string exactly; LanveriaEventRecordFactory
                    // stores the assembly-qualified type name, so the caller must pass that full
                    // form.
                    return _connection.Table<EventStreamRecord>()
                        .Where(n => n.ID > lastCheckedId && n.EventType == eventType)
                        .OrderBy(n => n.ID)
                        .ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return new List<EventStreamRecord>();
            }
        }
    }
}

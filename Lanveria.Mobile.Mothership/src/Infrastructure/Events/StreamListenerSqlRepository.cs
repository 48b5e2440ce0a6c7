/*
 * Keeps one cursor position per listener name, with upsert and lookup done under the base class's
 * _syncroot lock. The async methods run the synchronous work on the thread pool.
 */
using System;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Events
{
    public class StreamListenerSqlRepository : SqlRepositoryBase<EventStreamListenerRecord>, StreamListenerRepository
    {
        public StreamListenerSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// The lookup and the insert or update happen under one lock, so two saves through the same
        /// lock cannot both insert a record for a new listener. Errors are logged and swallowed, so
        /// the returned task completes normally even when the save failed.
        /// </summary>
        public Task SaveOrUpdateAsync(string listener, int cursorPosition)
        {
            return Task.Run(() =>
            {
                try
                {
                    lock (_syncroot)
                    {
                        var record = _connection.Find<EventStreamListenerRecord>(n => n.Listener == listener);
                        if (record == null)
                        {
                            _connection.Insert(new EventStreamListenerRecord
                            {
                                Listener = listener,
                                CursorPosition = cursorPosition
                            });
                        }
                        else
                        {
                            record.CursorPosition = cursorPosition;
                            _connection.Update(record);
                        }
                    }
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
            });
        }

        public Task<EventStreamListenerRecord> GetAsync(string listener)
        {
            return Task.Run(() => Get(listener));
        }

        /// <summary>
        /// Returns null both when no record matches the listener and when the lookup throws, so
        /// callers cannot tell the two apart.
        /// </summary>
        public EventStreamListenerRecord Get(string listener)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Find<EventStreamListenerRecord>(n => n.Listener == listener);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}

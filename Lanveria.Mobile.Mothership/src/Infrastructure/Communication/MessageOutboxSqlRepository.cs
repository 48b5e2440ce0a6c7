/*
 * Keeps outgoing messages in a local table, with every access serialised on the inherited
 * _syncroot lock. Insert and Update run on the thread pool, and after logging any exception they
 * complete with null. Delete logs and swallows failures. Get and GetAll run on the caller's thread
 * and let exceptions propagate.
 */
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Infrastructure.Communication
{
    public class MessageOutboxSqlRepository : SqlRepositoryBase<MessageOutboxRecord>, MessageOutboxRepository
    {
        public MessageOutboxSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        public Task<MessageOutboxRecord> Insert(string channelName, string message, string messageId, int priority)
        {
            return Task.Run(() =>
            {
                try
                {
                    lock (_syncroot)
                    {
                        // NumberOfTries starts at 1, not 0.
                        MessageOutboxRecord record = new MessageOutboxRecord
                        {
                            ChannelName = channelName,
                            Message = message,
                            MessageId = messageId,
                            NumberOfTries = 1,
                            Priority = priority
                        };
                        _connection.Insert(record);
                        return record;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                    // Callers must null-check the result, because a failed insert completes the
                    // task with null instead of faulting it.
                    return null;
                }
            });
        }

        public Task<MessageOutboxRecord> Update(MessageOutboxRecord record)
        {
            return Task.Run(() =>
            {
                try
                {
                    lock (_syncroot)
                    {
                        _connection.Update(record);
                        // On success this is the same instance the caller passed in.
                        return record;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                    return null;
                }
            });
        }

        public MessageOutboxRecord Get(int id)
        {
            lock (_syncroot)
            {
                return _connection.Find<MessageOutboxRecord>(record => record.ID == id);
            }
        }

        public void Delete(int id)
        {
            try
            {
                lock (_syncroot)
                {
                    // Removal is by ID. A failure is only logged, so callers can't tell whether
                    // the row went away.
                    _connection.Delete<MessageOutboxRecord>(id);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public List<MessageOutboxRecord> GetAll()
        {
            lock (_syncroot)
            {
                // ToList copies the rows while the lock is held, so callers get a list they can
                // enumerate after the lock is released.
                return _connection.Table<MessageOutboxRecord>().ToList();
            }
        }
    }
}

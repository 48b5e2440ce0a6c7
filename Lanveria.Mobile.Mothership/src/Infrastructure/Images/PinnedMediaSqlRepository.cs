/*
 * Stores PinnedMedia entries as PinnedMediaRecord rows and looks them up by ID, by message ID or
 * by channel ID. Every member holds the inherited _syncroot lock while it uses the connection.
 * Lookups return null both when nothing matches and after a logged failure. Save logs and
 * rethrows, and the delete members log and swallow errors. RemoveMessagesForChannel skips the
 * record mapping and deletes all of a channel's rows with a single parameterized SQL statement.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Images
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Lanveria.Mobile.Mothership.Domain.Media;
    using Lanveria.Mobile.Mothership.Infrastructure.Database;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;

    public class PinnedMediaSqlRepository : SqlRepositoryBase<PinnedMediaRecord>, PinnedMediaRepository
    {
        #region Constructors and Destructors

        public PinnedMediaSqlRepository(IDatabaseConnection connection)
            : base(connection)
        {
        }

        #endregion

        #region SqlRepositoryBase Overrides

        public PinnedMedia Get(int id)
        {
            try
            {
                lock (_syncroot)
                {
                    // Find with a predicate gives the first matching record or null. A null record
                    // becomes a null result, so no PinnedMedia is built from it.
                    var record = _connection.Find<PinnedMediaRecord>(n => n.Id == id);
                    if (record != null)
                    {
                        return new PinnedMedia(record);
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public PinnedMedia GetByMessageId(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    // When several records share a message ID, only the first one found is
                    // returned.
                    var record = _connection.Find<PinnedMediaRecord>(n => n.MessageId == messageId);
                    if (record != null)
                    {
                        return new PinnedMedia(record);
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<PinnedMedia> GetByChannelId(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // An empty list means the channel has no pins, and null means the query failed
                    // and was logged.
                    return
                        _connection.Table<PinnedMediaRecord>()
                            .Where(n => n.ChannelId == channelId)
                            .Select(n => new PinnedMedia(n))
                            .ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public void Save(PinnedMedia pinnedMedia)
        {
            try
            {
                lock (_syncroot)
                {
                    // Only these five fields of the domain object are written to the row.
                    var record = new PinnedMediaRecord
                        {
                            ChannelId = pinnedMedia.ChannelId, 
                            Id = pinnedMedia.Id, 
                            SharedMediaId = pinnedMedia.SharedMediaId, 
                            Title = pinnedMedia.Title, 
                            MessageId = pinnedMedia.MessageId
                        };

                    // An Id above zero updates the existing row, and zero or less inserts a new
                    // one. For example, a new pin with Id 0 is inserted, while a pin with Id 12
                    // overwrites row 12.
                    if (record.Id > 0)
                    {
                        _connection.Update(record);
                    }
                    else
                    {
                        _connection.Insert(record);
                        // Only the insert branch writes the ID back, because in the update branch
                        // the record already holds the ID it was built from.
                        pinnedMedia.Id = record.Id;
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Rethrows after logging so that the caller sees a failed save, unlike the delete
                // members.
                throw;
            }
        }

        public void Delete(PinnedMedia pinnedMedia)
        {
            try
            {
                lock (_syncroot)
                {
                    // The handler below catches this exception and only logs it, so deleting a pin
                    // that was never saved returns normally and has no effect.
                    if (pinnedMedia.Id <= 0)
                    {
                        throw new InvalidOperationException("Cannot delete pinned image that does not have an ID");
                    }
                    _connection.Delete<PinnedMediaRecord>(pinnedMedia.Id);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void RemoveMessagesForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The channel ID is bound to the ? placeholder instead of being joined into
                    // the SQL text. A channel with no rows deletes nothing and raises no error.
                    _connection.Execute("DELETE FROM PinnedMedia Where ChannelId = ?", channelId);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        #endregion
    }
}

/*
 * Maps between MediaTag domain objects and MediaTagRecord rows on the connection supplied through
 * the base class. Every member holds the inherited _syncroot lock around its table access, so
 * calls that share that lock run one at a time. The reads turn a failure into a logged null. Save
 * logs and rethrows. Both Delete overloads log and swallow errors, including the failure of their
 * own ID check.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Images
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Lanveria.Mobile.Mothership.Domain.Media;
    using Lanveria.Mobile.Mothership.Infrastructure.Database;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;

    public class MediaTagSqlRepository : SqlRepositoryBase<MediaTagRecord>, MediaTagRepository
    {
        #region Constructors and Destructors

        public MediaTagSqlRepository(IDatabaseConnection connection)
            : base(connection)
        {
        }

        #endregion

        #region SqlRepositoryBase Overrides

        /// <summary>
        /// Returns an empty list when the table has no rows but null when the query fails, so
        /// callers must handle both results.
        /// </summary>
        public List<MediaTag> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    return
                        _connection.Table<MediaTagRecord>()
                            .Select(n => new MediaTag(n.Id, n.Title))
                            .ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public MediaTag Get(string title)
        {
            try
            {
                lock (_syncroot)
                {
                    // If several rows share the title, FirstOrDefault returns whichever row the
                    // query yields first, and this query sets no order. No match gives null.
                    return
                        _connection.Table<MediaTagRecord>()
                            .Where(n => n.Title == title)
                            .Select(n => new MediaTag(n.Id, n.Title))
                            .FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public MediaTag Get(int id)
        {
            try
            {
                lock (_syncroot)
                {
                    // No row with this ID and a failed query both give null.
                    return
                        _connection.Table<MediaTagRecord>()
                            .Where(n => n.Id == id)
                            .Select(n => new MediaTag(n.Id, n.Title))
                            .FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }


        public void Save(MediaTag tag)
        {
            try
            {
                lock (_syncroot)
                {
                    // An Id above zero selects Update and anything else selects Insert. For
                    // example, a tag with Id 7 updates its existing row, while a tag with Id 0 is
                    // inserted as a new row.
                    var record = new MediaTagRecord(tag.Id, tag.Title);
                    if (record.Id > 0)
                    {
                        _connection.Update(record);
                    }
                    else
                    {
                        _connection.Insert(record);
                    }

                    // Copies the record's Id back onto the tag in both branches, so an ID set on
                    // the record during Insert becomes the tag's ID for later Save or Delete
                    // calls.
                    tag.Id = record.Id;
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Rethrows after logging, so a failed save still reaches the caller, unlike the
                // Delete overloads.
                throw;
            }
        }

        public void Delete(MediaTag tag)
        {
            try
            {
                lock (_syncroot)
                {
                    // The handler below catches this exception and only logs it, so for an ID of
                    // zero or less the caller sees a call that returns normally and deletes
                    // nothing.
                    if (tag.Id <= 0)
                    {
                        throw new InvalidOperationException("Cannot delete a media tag that does not have an ID");
                    }
                    _connection.Delete<MediaTagRecord>(tag.Id);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void Delete(int mediaTagId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Same check as the other overload, and it is swallowed the same way by the
                    // handler below. It takes the raw ID instead of a tag.
                    if (mediaTagId <= 0)
                    {
                        throw new InvalidOperationException("Cannot delete a media tag that does not have an ID");
                    }
                    _connection.Delete<MediaTagRecord>(mediaTagId);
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

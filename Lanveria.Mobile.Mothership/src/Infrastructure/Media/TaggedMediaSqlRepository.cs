/*
 * Stores the links between shared media and media tags as TaggedMediaRecord rows, the TaggedMedia
 * table that SharedMediaSqlRepository.GetGalleryImagesByFilter searches. Each method locks the
 * base _syncroot and logs failures through LogManager.Error instead of throwing. Get returns null
 * on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using LogManager = Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager;

namespace Lanveria.Mobile.Mothership.Infrastructure.Media
{
    public class TaggedMediaSqlRepository : SqlRepositoryBase<TaggedMediaRecord>, TaggedMediaRepository
    {
        public TaggedMediaSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        public void Save(TaggedMedia taggedMedia)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = new TaggedMediaRecord(taggedMedia.Id,
                                                       taggedMedia.SharedMediaId,
                                                       taggedMedia.MediaTagId);
                    // No check is made for an existing link with the same SharedMediaId and
                    // MediaTagId, so saving a new TaggedMedia for a pair that is already tagged
                    // adds a second row.
                    if (record.Id > 0)
                    {
                        _connection.Update(record);
                    }
                    else
                    {
                        _connection.Insert(record);
                    }

                    // The Id is copied back on both branches; after an insert it holds the id set
                    // on the record.
                    taggedMedia.Id = record.Id;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void Delete(TaggedMedia taggedMedia)
        {
            try
            {
                lock (_syncroot)
                {
                    // An unsaved link has no row to delete. The exception thrown here is caught
                    // just below and only logged, so the caller returns normally.
                    if (taggedMedia.Id <= 0)
                    {
                        throw new InvalidOperationException("Cannot delete tagged media that does not have an ID");
                    }

                    _connection.Delete<TaggedMediaRecord>(taggedMedia.Id);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Returns every tag link of one media item: an empty list when it has none, or null on
        /// failure.
        /// </summary>
        public List<TaggedMedia> Get(int sharedMediaId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<TaggedMediaRecord>()
                                      .Where(n => n.SharedMediaId == sharedMediaId)
                                      .Select(n => new TaggedMedia(n.Id,
                                                                   n.SharedMediaId,
                                                                   n.MediaTagId)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public void Delete(int sharedMediaId, int mediaTagId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Deletes only the first row with this media and tag pair; if the pair was
                    // saved twice, the other rows remain.
                    var record = _connection.Table<TaggedMediaRecord>().FirstOrDefault(n => n.SharedMediaId == sharedMediaId && n.MediaTagId == mediaTagId);
                    if (record != null)
                    {
                        _connection.Delete<TaggedMediaRecord>(record.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void DeleteAllTagsForItem(int sharedMediaId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Removes every link of the media item in one statement, however many rows
                    // there are.
                    _connection.Execute("DELETE FROM TaggedMedia Where SharedMediaId = ?", sharedMediaId);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
    }
}

/*
 * Saves SharedMedia domain objects as SharedMediaRecord rows and finds them again by id, URL,
 * channel, gallery state, tag filter, recycle eligibility or local caching. Every method holds the
 * base class's _syncroot lock around its database work. Each record becomes a SharedMedia through
 * the same ten-field constructor call. Exceptions are caught and logged through LogManager.Error:
 * reading methods then return null, while Save and Delete return normally. Save writes the
 * generated Id back onto a new object, and Delete and the tag repository later work with that Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using LogManager = Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager;

namespace Lanveria.Mobile.Mothership.Infrastructure.Media
{
    public class SharedMediaSqlRepository : SqlRepositoryBase<SharedMediaRecord>, SharedMediaRepository
    {
        public SharedMediaSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Looks up one row by primary key through Find, which yields null when no row matches. A
        /// missing id and a failed query both come back as null.
        /// </summary>
        public SharedMedia Get(int id)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SharedMediaRecord>(n => n.Id == id);

                    if (record != null)
                    {
                        // Argument order must match the SharedMedia constructor. The same mapping
                        // is repeated in every reader here, so a new column has to be added to
                        // each copy and to Save.
                        return new SharedMedia(record.Id,
                                                       record.ThumbUrl,
                                                        record.ContentUrl,
                                                        record.ThumbLocalPath,
                                                        record.ContentLocalPath,
                                                        record.EncryptionKey,
                                                        record.EncryptionKeyVersion,
                                                        record.MimeType,
                                                        record.Filename,
                                                        record.Caption);
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public List<SharedMedia> GetByChannelId(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Both joined tables have an Id column, so the select list uses
                    // FullyQualifiedColumnNameString to name the SharedMedia columns without
                    // ambiguity. Unlike ChannelMessageSharedSqlMediaDataView, this join does not
                    // filter on IsDeleted, so media of deleted messages is included. A media row
                    // linked to two messages of the channel is returned twice.
                    string statement = "SELECT " + FullyQualifiedColumnNameString + " FROM SharedMedia " +
                                 "JOIN ChannelMediaMessage ON SharedMedia.Id = ChannelMediaMessage.SharedMediaId " +
                                 "WHERE ChannelMediaMessage.ChannelId = ? ORDER BY TimeReceived";
                    return _connection.Query<SharedMediaRecord>(statement, channelId)
                                                .Select(n => new SharedMedia(n.Id,
                                                                             n.ThumbUrl,
                                                                             n.ContentUrl,
                                                                             n.ThumbLocalPath,
                                                                             n.ContentLocalPath,
                                                                             n.EncryptionKey,
                                                                             n.EncryptionKeyVersion,
                                                                             n.MimeType,
                                                                             n.Filename,
                                                                             n.Caption)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Gallery images are rows where both ContentLocalPath and ContentUrl are non-null. No
        /// ordering is applied, so results come in whatever order the table yields them.
        /// </summary>
        public List<SharedMedia> GetAllGalleryImages()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<SharedMediaRecord>()
                                      .Where(n => n.ContentLocalPath != null &&
                                                  n.ContentUrl != null)
                                      .Select(n => new SharedMedia(n.Id,
                                                                   n.ThumbUrl,
                                                                   n.ContentUrl,
                                                                   n.ThumbLocalPath,
                                                                   n.ContentLocalPath,
                                                                   n.EncryptionKey,
                                                                   n.EncryptionKeyVersion,
                                                                   n.MimeType,
                                                                   n.Filename,
                                                                   n.Caption)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Uses the same filter as GetAllGalleryImages, but sorts the mapped results by Id with the
        /// highest first, the same order GetGalleryImagesByFilter produces.
        /// </summary>
        public List<SharedMedia> GetAllGalleryImagesDesc()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<SharedMediaRecord>()
                                      .Where(n => n.ContentLocalPath != null &&
                                                  n.ContentUrl != null)
                                      .Select(n => new SharedMedia(n.Id,
                                                                   n.ThumbUrl,
                                                                   n.ContentUrl,
                                                                   n.ThumbLocalPath,
                                                                   n.ContentLocalPath,
                                                                   n.EncryptionKey,
                                                                   n.EncryptionKeyVersion,
                                                                   n.MimeType,
                                                                   n.Filename,
                                                                   n.Caption)).OrderByDescending(n => n.Id).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Finds gallery images whose tags match every space-separated word of filter. A null
        /// filter throws at Split, ends in the catch, and returns null.
        /// </summary>
        public List<SharedMedia> GetGalleryImagesByFilter(string filter)
        {
            try
            {
                lock (_syncroot)
                {
                    // Runs of spaces are dropped: "cat  dog " gives the two words cat and dog.
                    var filterItems = filter.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // One subquery per word selects media carrying any tag whose Title matches
                    // that word, and INTERSECT keeps only media found by all of them. So "cat dog"
                    // needs a tag matching cat and a tag matching dog; one tag titled catdog
                    // satisfies both.
                    var innerFilter = string.Join(" INTERSECT ", filterItems.Select(filterItem => " SELECT SharedMediaId FROM TaggedMedia WHERE MediaTagId IN(SELECT Id FROM MediaTag WHERE Title LIKE ?) "));
                    // Parameters come out in the same order as the ? placeholders, one per word,
                    // wrapped in % so LIKE matches substrings: cat becomes %cat%. The words are
                    // bound as parameters rather than concatenated into the SQL, but a % or _
                    // inside a word still acts as a LIKE wildcard.
                    var parameters = filterItems.Select(filterItem => (object)("%" + filterItem + "%")).ToArray();
                    // Only SharedMedia is in the outer query, so the unqualified ColumnNameString
                    // is enough. With no words, innerFilter is empty and the statement ends with
                    // "Id in ()".
                    var statement = "SELECT " + ColumnNameString + " FROM SharedMedia WHERE ContentLocalPath IS NOT NULL AND ContentUrl IS NOT NULL AND Id in (" + innerFilter + ") " + "ORDER BY Id DESC";
                    return _connection.Query<SharedMediaRecord>(statement, parameters)
                                      .Select(n => new SharedMedia(n.Id,
                                                                   n.ThumbUrl,
                                                                   n.ContentUrl,
                                                                   n.ThumbLocalPath,
                                                                   n.ContentLocalPath,
                                                                   n.EncryptionKey,
                                                                   n.EncryptionKeyVersion,
                                                                   n.MimeType,
                                                                   n.Filename,
                                                                   n.Caption)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Find returns a single row whose ThumbUrl equals thumbUrl. If several rows share that
        /// URL, the others are not reported.
        /// </summary>
        public SharedMedia GetByThumbUrl(string thumbUrl)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SharedMediaRecord>(n => n.ThumbUrl == thumbUrl);

                    if (record != null)
                    {
                        return new SharedMedia(record.Id,
                                                       record.ThumbUrl,
                                                        record.ContentUrl,
                                                        record.ThumbLocalPath,
                                                        record.ContentLocalPath,
                                                        record.EncryptionKey,
                                                        record.EncryptionKeyVersion,
                                                        record.MimeType,
                                                        record.Filename,
                                                        record.Caption);
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// The same lookup as GetByThumbUrl, keyed on ContentUrl instead.
        /// </summary>
        public SharedMedia GetByContentUrl(string contentUrl)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SharedMediaRecord>(n => n.ContentUrl == contentUrl);

                    if (record != null)
                    {
                        return new SharedMedia(record.Id,
                                                       record.ThumbUrl,
                                                        record.ContentUrl,
                                                        record.ThumbLocalPath,
                                                        record.ContentLocalPath,
                                                        record.EncryptionKey,
                                                        record.EncryptionKeyVersion,
                                                        record.MimeType,
                                                        record.Filename,
                                                        record.Caption);
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        public void Save(SharedMedia sharedMedia)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = new SharedMediaRecord(sharedMedia.Id,
                                                                   sharedMedia.ThumbUrl,
                                                                   sharedMedia.ContentUrl,
                                                                   sharedMedia.ThumbLocalPath,
                                                                   sharedMedia.ContentLocalPath,
                                                                   sharedMedia.EncryptionKey,
                                                                   sharedMedia.EncryptionKeyVersion,
                                                                   sharedMedia.MimeType,
                                                                   sharedMedia.Filename,
                                                                   sharedMedia.Caption);

                    // An Id above zero marks a row that already exists, which is updated. A zero
                    // or negative Id inserts a new row.
                    if (sharedMedia.Id > 0)
                    {
                        _connection.Update(record);
                    }
                    else
                    {
                        _connection.Insert(record);
                        // The Id set on the record by Insert is copied back, so a later Save of
                        // the same object updates instead of inserting again. If Insert throws, Id
                        // keeps its old value and a retry inserts.
                        sharedMedia.Id = record.Id;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Selects media rows that nothing refers to: no live channel media message, no channel
        /// pinned media message and no pinned media entry. Each LEFT JOIN keeps the media row and
        /// fills the joined columns with NULL when no partner row exists. The WHERE clause then
        /// keeps only rows where all three ids are NULL.
        /// </summary>
        public List<SharedMedia> GetMediaToRecycle()
        {
            try
            {
                lock (_syncroot)
                {
                    // The IsDeleted test sits in the ON clause, so a deleted message simply fails
                    // to join; IFNULL treats a NULL flag as 0, meaning live. Example: media 7,
                    // whose only message has IsDeleted 1 and which is not pinned, joins nothing,
                    // all three ids are NULL, and it is returned.
                    string statement = "SELECT " + FullyQualifiedColumnNameString + "  FROM SharedMedia " +
                                                                "LEFT JOIN ChannelMediaMessage on SharedMedia.id = ChannelMediaMessage.SharedMediaId AND IFNULL(ChannelMediaMessage.IsDeleted, 0) <> 1 " +
                                                                " LEFT JOIN ChannelPinnedMediaMessage on SharedMedia.id = ChannelPinnedMediaMessage.SharedMediaId " +
                                                                "LEFT JOIN PinnedMedia on SharedMedia.id = PinnedMedia.SharedMediaId " +
                                                                "WHERE ChannelMediaMessage.id IS NULL AND ChannelPinnedMediaMessage.id IS NULL AND PinnedMedia.id IS NULL";
                    return _connection.Query<SharedMediaRecord>(statement)
                                      .Select(n => new SharedMedia(n.Id,
                                                                   n.ThumbUrl,
                                                                   n.ContentUrl,
                                                                   n.ThumbLocalPath,
                                                                   n.ContentLocalPath,
                                                                   n.EncryptionKey,
                                                                   n.EncryptionKeyVersion,
                                                                   n.MimeType,
                                                                   n.Filename,
                                                                   n.Caption)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Removes only the SharedMedia row with this primary key. No TaggedMedia rows are deleted
        /// here; TaggedMediaSqlRepository.DeleteAllTagsForItem does that.
        /// </summary>
        public void Delete(int sharedMediaId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Delete<SharedMediaRecord>(sharedMediaId);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public List<SharedMedia> GetAllWithLocallyCachedFiles()
        {
            try
            {
                lock (_syncroot)
                {
                    // Uses OR, unlike the gallery filters: a row qualifies when either the content
                    // or the thumbnail has a local path, so media with only a cached thumbnail is
                    // included.
                    return _connection.Table<SharedMediaRecord>()
                                      .Where(n => n.ContentLocalPath != null ||
                                                  n.ThumbLocalPath != null)
                                      .Select(n => new SharedMedia(n.Id,
                                                                   n.ThumbUrl,
                                                                   n.ContentUrl,
                                                                   n.ThumbLocalPath,
                                                                   n.ContentLocalPath,
                                                                   n.EncryptionKey,
                                                                   n.EncryptionKeyVersion,
                                                                   n.MimeType,
                                                                   n.Filename,
                                                                   n.Caption)).ToList();
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }
    }
}

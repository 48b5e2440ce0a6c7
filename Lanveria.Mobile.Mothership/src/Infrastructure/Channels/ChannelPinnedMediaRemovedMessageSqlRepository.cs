/*
 * Stores the messages that record a pinned media item being removed, as
 * ChannelPinnedMediaRemovedMessageRecord rows, and maps them back to domain objects. Each removed
 * message keeps the Id of the pinned message it refers to in OriginalPinnedMessageId. All database
 * work goes through the connection inherited from SqlRepositoryBase, inside its _syncroot lock.
 * Only Save lets exceptions reach the caller. The other methods log failures and then either skip
 * the write or return null.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    using System;
    using System.Collections.Generic;
    using Domain;
    using Domain.ChannelMessages;
    using Domain.ChannelMessages.PinnedMedia;
    using Domain.Users;
    using Database;
    using Logging;
    using System.Linq;

    public class ChannelPinnedMediaRemovedMessageSqlRepository : SqlRepositoryBase<ChannelPinnedMediaRemovedMessageRecord>
        , ChannelPinnedMediaRemovedMessageRepository
    {
        public ChannelPinnedMediaRemovedMessageSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Looks the Id up first: a missing row is inserted, and an existing one is overwritten in
        /// full from the domain object. Because the lookup and the write share one lock, concurrent
        /// saves under that lock cannot both take the insert path for the same Id.
        /// </summary>
        public void Save(ChannelPinnedMediaRemovedMessage channelMessage)
        {
            try
            {
                lock (_syncroot)
                {
                    var added = _connection.Find<ChannelPinnedMediaRemovedMessageRecord>(n => n.Id == channelMessage.Id) == null;
                    // OriginalPinnedMessageId is the second record argument here, but it is the
                    // eighth argument when the domain object is rebuilt in Get and GetByState, so
                    // keep the two mappings in step when adding fields. State goes in as ToString
                    // text.
                    var record = new ChannelPinnedMediaRemovedMessageRecord(channelMessage.Id, channelMessage.OriginalPinnedMessageId, channelMessage.ChannelId,
                        channelMessage.ServerChannelId, channelMessage.SenderUserId, channelMessage.TimeSent,
                        channelMessage.TimeReceived, channelMessage.PinTitle, channelMessage.State.ToString());
                    if (added)
                    {
                        _connection.Insert(record);
                    }
                    else
                    {
                        _connection.Update(record);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Logged and rethrown, so a failed save is visible to the caller.
                throw;
            }
        }

        /// <summary>
        /// Rewrites only the State column of an already saved row, and PinTitle, times and ids are
        /// left as stored. An Id with no row is silently ignored.
        /// </summary>
        public void UpdateState(ChannelPinnedMediaRemovedMessage channelMessage)
        {
            try
            {
                lock (_syncroot)
                {
                    var existing = _connection.Find<ChannelPinnedMediaRemovedMessageRecord>(n => n.Id == channelMessage.Id);
                    if (existing != null)
                    {
                        existing.State = channelMessage.State.ToString();
                        _connection.Update(existing);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so the caller cannot tell whether the
                // state changed.
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Gives null for an unknown Id and also for any exception during the lookup, so callers
        /// cannot tell these two cases apart.
        /// </summary>
        public ChannelPinnedMediaRemovedMessage Get(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    var savedMessage =
                        _connection.Find<ChannelPinnedMediaRemovedMessageRecord>(n => n.Id == messageId);
                    if (savedMessage != null)
                    {
                        // The raw State string from the row is passed back, unchanged, into the
                        // domain constructor.
                        return
                            new ChannelPinnedMediaRemovedMessage(savedMessage.Id, savedMessage.ChannelId, savedMessage.ServerChannelId, savedMessage.SenderUserId, savedMessage.TimeSent, savedMessage.TimeReceived, savedMessage.PinTitle, savedMessage.OriginalPinnedMessageId, savedMessage.State);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// One parameterised DELETE removes every removed-pin row for the channel. A channel with
        /// no rows simply deletes nothing, and errors are logged only.
        /// </summary>
        public void RemoveMessagesForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute("DELETE FROM ChannelPinnedMediaRemovedMessage Where ChannelId = ?",
                        channelId);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Matches the stored State text exactly, so the argument must have the same spelling that
        /// State.ToString() produced in Save or nothing is found.
        /// </summary>
        public List<ChannelPinnedMediaRemovedMessage> GetByState(string state)
        {
            try
            {
                lock (_syncroot)
                {
                    // The query is run and mapped by ToList while the lock is still held, so no
                    // part of it runs after the lock is released.
                    return
                        _connection.Table<ChannelPinnedMediaRemovedMessageRecord>()
                            .Where(n => n.State == state).Select(c =>
                            {
                                return new ChannelPinnedMediaRemovedMessage(c.Id, c.ChannelId, c.ServerChannelId,
                                    c.SenderUserId, c.TimeSent,
                                    c.TimeReceived, c.PinTitle, c.OriginalPinnedMessageId, c.State);
                            }).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // Null here means the query failed, while an empty list means it succeeded with no
                // matches.
                return null;
            }
        }
    }
}

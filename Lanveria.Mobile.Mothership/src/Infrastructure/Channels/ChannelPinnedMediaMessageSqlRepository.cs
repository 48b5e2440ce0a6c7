/*
 * Stores pinned-media channel messages as ChannelPinnedMediaMessageRecord rows through the
 * connection inherited from SqlRepositoryBase, converting between the domain message and the
 * record in both directions. Every method does its database work inside the base class's _syncroot
 * lock, so calls that share that lock run one at a time. Save is the only method that rethrows
 * after logging. The others log and then either do nothing or return null, so a failed read looks
 * the same to callers as a missing row.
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

    public class ChannelPinnedMediaMessageSqlRepository : SqlRepositoryBase<ChannelPinnedMediaMessageRecord>
        , ChannelPinnedMediaMessageRepository
    {
        public ChannelPinnedMediaMessageSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Upserts by Id: a lookup decides between Insert and Update, and the whole record is
        /// rewritten from the domain object either way. The check and the write sit in one lock, so
        /// two saves under that lock cannot both see the row as missing and both insert.
        /// </summary>
        public void Save(ChannelPinnedMediaMessage channelMessage)
        {
            try
            {
                lock (_syncroot)
                {
                    var added = _connection.Find<ChannelPinnedMediaMessageRecord>(n => n.Id == channelMessage.Id) == null;
                    // State is stored as its ToString text, which is the form GetByState later
                    // compares against. The record constructor takes its arguments in a different
                    // order from the domain constructor used in Get, so fields must be matched by
                    // name, not by position.
                    var record = new ChannelPinnedMediaMessageRecord(channelMessage.Id, channelMessage.ChannelId,
                        channelMessage.ServerChannelId, channelMessage.SenderUserId, channelMessage.TimeSent,
                        channelMessage.TimeReceived, channelMessage.SharedImageId, channelMessage.PinTitle, channelMessage.State.ToString());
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
                // Rethrown after logging, so callers of Save see failures, unlike callers of the
                // other methods here.
                throw;
            }
        }

        /// <summary>
        /// Changes only the State column of a row that is already stored, and every other field
        /// keeps its saved value. If no row has this Id, nothing is written and no error is raised.
        /// </summary>
        public void UpdateState(ChannelPinnedMediaMessage channelMessage)
        {
            try
            {
                lock (_syncroot)
                {
                    var existing = _connection.Find<ChannelPinnedMediaMessageRecord>(n => n.Id == channelMessage.Id);
                    if (existing != null)
                    {
                        existing.State = channelMessage.State.ToString();
                        _connection.Update(existing);
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, so the caller is not told that the state
                // change failed.
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Returns null both when no row has the Id and when the lookup throws.
        /// </summary>
        public ChannelPinnedMediaMessage Get(string messageId)
        {
            try
            {
                lock (_syncroot)
                {
                    var savedMessage =
                        _connection.Find<ChannelPinnedMediaMessageRecord>(n => n.Id == messageId);
                    if (savedMessage != null)
                    {
                        return
                            new ChannelPinnedMediaMessage(savedMessage.Id, savedMessage.ChannelId, savedMessage.ServerChannelId, savedMessage.SenderUserId,
                                savedMessage.SharedMediaId, savedMessage.TimeSent, savedMessage.TimeReceived, savedMessage.PinTitle, savedMessage.State);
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
        /// Deletes every row with a matching ChannelId in one SQL statement. channelId is bound to
        /// the ? placeholder rather than spliced into the text. Failures are only logged.
        /// </summary>
        public void RemoveMessagesForChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute("DELETE FROM ChannelPinnedMediaMessage Where ChannelId = ?",
                        channelId);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// state is compared as a plain string, so it must be the same text Save wrote with
        /// State.ToString(). For example, with three rows in states A, B and A, GetByState("A")
        /// returns two messages.
        /// </summary>
        public List<ChannelPinnedMediaMessage> GetByState(string state)
        {
            try
            {
                lock (_syncroot)
                {
                    // ToList runs the query before the lock is released, so the filtering and
                    // mapping both happen under the lock.
                    return
                        _connection.Table<ChannelPinnedMediaMessageRecord>()
                            .Where(n => n.State == state).Select(c =>
                            {
                                return new ChannelPinnedMediaMessage(c.Id, c.ChannelId, c.ServerChannelId,
                                    c.SenderUserId, c.SharedMediaId, c.TimeSent,
                                    c.TimeReceived, c.PinTitle, c.State);
                            }).ToList();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                // On error the result is null rather than an empty list, so callers must check for
                // null. A state with no matching rows gives an empty list.
                return null;
            }
        }
    }
}

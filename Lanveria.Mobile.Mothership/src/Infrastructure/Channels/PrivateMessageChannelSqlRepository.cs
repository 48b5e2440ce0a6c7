/*
 * Stores private message channels as PrivateMessageChannelRecord rows through the shared database
 * connection and rebuilds PrivateMessageChannel objects from them. SaveAllFields writes every
 * column with an insert-or-update keyed by Id. The Update methods and the hide methods re-read the
 * stored row and overwrite only a few columns, so the rest of the row stays as last saved. Every
 * database call runs under the base class's _syncroot lock, so calls on one repository instance
 * run one at a time. Exceptions are caught and logged: reads then return null and writes simply
 * stop, so database errors are not passed on to callers.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateMessageChannelSqlRepository : SqlRepositoryBase<PrivateMessageChannelRecord>,
        PrivateMessageChannelRepository
    {
        public PrivateMessageChannelSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Builds a complete record from the channel and inserts it when no row has the same Id;
        /// otherwise it updates that row, so every stored column takes the channel's current
        /// values. The lookup and the write share one lock, so two saves of the same new channel on
        /// this instance can't both see no row and both insert.
        /// </summary>
        public void SaveAllFields(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    // An empty Id is rejected as well. The exception is caught by the handler
                    // below and only logged, so nothing is written and the caller gets no error.
                    if (string.IsNullOrEmpty(channel.Id))
                    {
                        throw new System.ArgumentException("Cannot save channel with null Id");
                    }

                    var existing = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channel.Id);
                    // State is passed as its ToString text, and Visible is passed negated.
                    var record = new PrivateMessageChannelRecord(
                        channel.Id,
                        channel.NetworkId,
                        channel.UserId,
                        channel.CounterPartyUserId,
                        channel.ServerChannelId,
                        channel.ServerAcknowledgementChannelId,
                        channel.State.ToString(),
                        channel.EncryptionKey,
                        channel.HasUnreadMessages,
                        !channel.Visible,
                        channel.IsMuted,
                        channel.LocalCreationTimeToken,
                        channel.ServerCreationTimeToken,
                        channel.PendingHistoryReload,
                        channel.LastMessageId,
                        channel.LastMessageType,
                        channel.UnReadMessageCount
                    );
                    // Only whether the row exists matters here; its old values are discarded, not
                    // merged.
                    if (existing == null)
                    {
                        _connection.Insert(record);
                    }
                    else
                    {
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Looks the channel up by local Id and wraps the record in a new PrivateMessageChannel. A
        /// null result means either that no row matched or that the query threw; only the log tells
        /// the two apart.
        /// </summary>
        public PrivateMessageChannel GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channelId);
                    if (record != null)
                    {
                        return new PrivateMessageChannel(record);
                    }

                    return null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Matches the given id against either the ServerChannelId or the
        /// ServerAcknowledgementChannelId column, so an id from either server channel resolves to
        /// the same local channel. If several rows match, only the one Find returns is used.
        /// </summary>
        public PrivateMessageChannel GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n =>
                        n.ServerChannelId == serverChannelId ||
                        n.ServerAcknowledgementChannelId == serverChannelId);

                    if (record != null)
                    {
                        return new PrivateMessageChannel(record);
                    }

                    return null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Finds the channel on one network whose counterparty is the given user; userId is
        /// compared with CounterPartyUserId, not UserId.
        /// </summary>
        public PrivateMessageChannel Get(string networkId, string userId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n =>
                        n.NetworkId == networkId && n.CounterPartyUserId == userId);
                    if (record != null)
                    {
                        return new PrivateMessageChannel(record);
                    }

                    return null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Reads the whole table into a list first and then builds one PrivateMessageChannel per
        /// record. An empty table gives an empty list, while an error gives null.
        /// </summary>
        public List<PrivateMessageChannel> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PrivateMessageChannelRecord>().ToList()
                        .Select(c => new PrivateMessageChannel(c)).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Filters on the stored ChannelState string by exact equality, so the argument must match
        /// the stored text. Matching rows are materialized before the channel objects are built.
        /// </summary>
        public List<PrivateMessageChannel> GetChannelsWithState(string state)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PrivateMessageChannelRecord>().Where(n => n.ChannelState == state).ToList()
                        .Select(c => new PrivateMessageChannel(c)).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Deletes by Id with a parameterized statement against the PrivateMessageChannel table. An
        /// Id with no row deletes nothing and raises no error.
        /// </summary>
        public void Delete(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute("DELETE FROM PrivateMessageChannel WHERE Id = ?", channel.Id);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Hide and UnHide only flip the stored hidden flag through SetIsHidden.
        /// </summary>
        public void Hide(string channelId)
        {
            SetIsHidden(channelId, true);
        }

        public void UnHide(string channelId)
        {
            SetIsHidden(channelId, false);
        }

        /// <summary>
        /// Performs the read-modify-write under one lock, so another call on this instance can't
        /// slip in between the Find and the Update. An unknown channelId is ignored without
        /// logging.
        /// </summary>
        private void SetIsHidden(string channelId, bool isHidden)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channelId);
                    if (record != null)
                    {
                        record.IsHidden = isHidden;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Copies only IsMuted onto the stored row. If the channel was never saved nothing happens,
        /// so SaveAllFields must run first for the change to persist.
        /// </summary>
        public void UpdateIsMuted(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.IsMuted = channel.IsMuted;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Writes the unread flag and the unread count together, so the two stored values stay in
        /// step with the channel object.
        /// </summary>
        public void UpdateHasUnreadMessages(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.HasUnreadMessages = channel.HasUnreadMessages;
                        record.UnReadMessageCount = channel.UnReadMessageCount;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Persists only PendingHistoryReload. As with the other partial updates, an Id with no row
        /// is skipped.
        /// </summary>
        public void UpdatePendingHistoryReload(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.PendingHistoryReload = channel.PendingHistoryReload;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Stores the last message id and type together with the unread count, so a received
        /// message and its effect on the count land in one update.
        /// </summary>
        public void UpdateLastMessageReceived(PrivateMessageChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateMessageChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.LastMessageId = channel.LastMessageId;
                        record.LastMessageType = channel.LastMessageType;
                        record.UnReadMessageCount = channel.UnReadMessageCount;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}

/*
 * Persists private group channels to the PrivateGroupChannel table and rebuilds them from stored
 * records. SaveAllFields writes every field as an upsert keyed on the local Id. The single-purpose
 * Update methods each reload the row by Id, change a few columns and write the row back, doing
 * nothing if the row is missing. Readers wrap each record in a new PrivateGroupChannel and look
 * channels up by local id, by network and group name, by any of three server ids, by network, or
 * by stored state text. Every method holds _syncroot around its database work and logs exceptions
 * instead of throwing; readers return null on failure.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateGroupChannelSqlRepository : SqlRepositoryBase<PrivateGroupChannelRecord>,
        PrivateGroupChannelRepository
    {
        public PrivateGroupChannelSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Upsert of the whole channel: the row whose Id equals channel.Id is looked up first, then
        /// a record built from every channel field is inserted or passed to Update.
        /// </summary>
        public void SaveAllFields(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    // The exception is thrown inside the try, so it is only logged: the caller
                    // returns normally and nothing is written.
                    if (string.IsNullOrEmpty(channel.Id))
                    {
                        throw new System.ArgumentException("Cannot save channel with null Id");
                    }

                    var existing = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
                    // State is stored as the enum member's name, which is the text
                    // GetChannelsWithState later compares against.
                    var record = new PrivateGroupChannelRecord(
                        channel.Id,
                        channel.NetworkId,
                        channel.ServerChannelId,
                        channel.GroupName,
                        channel.Topic,
                        channel.State.ToString(),
                        channel.EncryptionKey,
                        channel.HasUnreadMessages,
                        channel.ServerAcknowledgementChannelId,
                        channel.ServerBroadcastChannelId,
                        channel.IsMuted,
                        channel.LocalCreationTimeToken,
                        channel.ServerCreationTimeToken,
                        channel.PendingHistoryReload,
                        channel.MemberCount
                    );
                    record.UnReadMessageCount = channel.UnReadMessageCount;
                    record.LastMessageId = channel.LastMessageId;
                    record.LastMessageType = channel.LastMessageType;
                    // Insert is used only when no row with this Id was found; otherwise the
                    // freshly built record goes to Update.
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
        /// Like the other single-field updaters below, this reads the row by Id, changes only the
        /// named columns and writes the row back. A channel with no stored row is skipped without
        /// any log entry.
        /// </summary>
        public void UpdateTopic(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        // The channel's Topic is kept in the record's Purpose field.
                        record.Purpose = channel.Topic;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void UpdateHasUnreadMessages(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.HasUnreadMessages = channel.HasUnreadMessages;
                        // The flag and the count are written in the same update, so both come from
                        // the same channel state.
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

        public void UpdateIsMuted(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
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

        public void UpdateGroupName(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
                    if (record != null)
                    {
                        record.GroupName = channel.GroupName;
                        _connection.Update(record);
                    }
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void UpdatePendingHistoryReload(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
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
        /// Computes the count in SQL from the PrivateGroupChannelMember rows present at the time of
        /// the call rather than taking a number from the caller.
        /// </summary>
        public void UpdateMemberCount(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // The same serverChannelId is bound to both placeholders: member rows are
                    // counted by ChannelId and the result is written to channel rows by
                    // ServerChannelId. For example, three member rows with that ChannelId set
                    // MemberCount to 3, and none set it to 0, because COUNT(*) gives 0 for no
                    // rows.
                    _connection.Execute(
                        "UPDATE PrivateGroupChannel " +
                        "SET MemberCount = (SELECT COUNT(*) FROM PrivateGroupChannelMember WHERE ChannelId = ?) " +
                        "WHERE ServerChannelId = ?", serverChannelId, serverChannelId);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        /// Returns null both when no row has this Id and when the lookup fails; only the failure
        /// case is logged.
        /// </summary>
        public PrivateGroupChannel GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channelId);
                    if (record != null)
                    {
                        return new PrivateGroupChannel(record);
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

        public PrivateGroupChannel Get(string networkId, string groupName)
        {
            try
            {
                lock (_syncroot)
                {
                    // Matches network and group name exactly, as written by SaveAllFields or
                    // UpdateGroupName.
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.NetworkId == networkId && n.GroupName == groupName);
                    if (record != null)
                    {
                        return new PrivateGroupChannel(record);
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

        public PrivateGroupChannel GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // A channel is found by its main server id or by its acknowledgement or
                    // broadcast server id, so any of the three ids resolves to the same local
                    // channel.
                    var record = _connection.Find<PrivateGroupChannelRecord>(n =>
                        n.ServerChannelId == serverChannelId ||
                        n.ServerAcknowledgementChannelId == serverChannelId ||
                        n.ServerBroadcastChannelId == serverChannelId);

                    if (record != null)
                    {
                        return new PrivateGroupChannel(record);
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
        /// Loads every channel row across all networks; a failure yields null rather than an empty
        /// list.
        /// </summary>
        public List<PrivateGroupChannel> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PrivateGroupChannelRecord>().ToList().Select(c => new PrivateGroupChannel(c))
                        .ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<PrivateGroupChannel> GetAllForNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PrivateGroupChannelRecord>().Where(n => n.NetworkId == networkId).ToList()
                        .Select(c => new PrivateGroupChannel(c)).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Deletes by local Id with a raw statement. Only the PrivateGroupChannel row is touched by
        /// this call, and an unknown Id affects no rows.
        /// </summary>
        public void RemoveChannel(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    _connection.Execute("DELETE FROM PrivateGroupChannel WHERE Id = ?", channelId);
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// state has to be the enum name text written by SaveAllFields, for example "Established".
        /// The comparison is exact, so any other spelling matches nothing.
        /// </summary>
        public List<PrivateGroupChannel> GetChannelsWithState(string state)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PrivateGroupChannelRecord>().Where(n => n.ChannelState == state).ToList()
                        .Select(c => new PrivateGroupChannel(c)).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Selects channels whose stored state is Established through GetChannelsWithState, so it
        /// shares that method's null-on-failure result.
        /// </summary>
        public List<PrivateGroupChannel> GetChannelsAwaitingInitialization()
        {
            return GetChannelsWithState(
                PrivateGroupChannel.PrivateGroupChannelState.Established.ToString());
        }

        /// <summary>
        /// Writes the last message id and type together with the unread count, and leaves the
        /// stored HasUnreadMessages flag as it is.
        /// </summary>
        public void UpdateLastMessageReceived(PrivateGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateGroupChannelRecord>(n => n.Id == channel.Id);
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

/*
 * Stores public group channels as PublicGroupChannelRecord rows and rebuilds PublicGroupChannel
 * objects from them. Save writes every column with an insert-or-update keyed by Id.
 * UpdateHasUnreadMessages and UpdateLastMessageReceived re-read the stored row and overwrite only
 * the unread and last-message columns. Groups can be found by local Id, by server channel id, or
 * by network id plus group name, and listed in full or per network. Database work runs under the
 * base class's _syncroot lock, and any exception is logged and ends the call with null or no
 * write.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PublicGroupChannelSqlRepository : SqlRepositoryBase<PublicGroupChannelRecord>,
        PublicGroupChannelRepository
    {
        public PublicGroupChannelSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// A null or empty Id raises an exception that the handler below catches and logs, so
        /// nothing is saved and the caller gets no error. Otherwise the lookup only decides between
        /// Insert and Update. On update, every column, PermissionsMap included, is replaced by the
        /// channel's current values.
        /// </summary>
        public void Save(PublicGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    if (string.IsNullOrEmpty(channel.Id))
                    {
                        throw new System.ArgumentException("Cannot save channel with null Id");
                    }

                    var existing = _connection.Find<PublicGroupChannelRecord>(n => n.Id == channel.Id);
                    var record = new PublicGroupChannelRecord(
                        channel.Id,
                        channel.NetworkId,
                        channel.ServerChannelId,
                        channel.GroupName,
                        channel.Topic,
                        channel.EncryptionKey,
                        channel.HasUnreadMessages,
                        channel.IsMuted,
                        channel.LocalCreationTimeToken,
                        channel.ServerCreationTimeToken,
                        channel.PendingHistoryReload,
                        channel.PermissionsMap,
                        channel.LastMessageId,
                        channel.LastMessageType,
                        channel.UnReadMessageCount
                    );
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
        /// Copies only the unread flag and count onto the stored row, leaving name, topic and
        /// permissions as last saved. A channel with no stored row is ignored.
        /// </summary>
        public void UpdateHasUnreadMessages(PublicGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PublicGroupChannelRecord>(n => n.Id == channel.Id);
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
        /// Stores the last message id and type with the current unread count in a single Update, so
        /// they change together.
        /// </summary>
        public void UpdateLastMessageReceived(PublicGroupChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PublicGroupChannelRecord>(n => n.Id == channel.Id);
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

        /// <summary>
        /// Returns null both when no row has this Id and when the lookup fails; a failure shows
        /// only in the log.
        /// </summary>
        public PublicGroupChannel GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PublicGroupChannelRecord>(n => n.Id == channelId);
                    if (record != null)
                    {
                        return new PublicGroupChannel(record);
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
        /// Identifies a group by network plus exact group name, so the same name on another network
        /// is a different channel.
        /// </summary>
        public PublicGroupChannel Get(string networkId, string groupName)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PublicGroupChannelRecord>(n => n.NetworkId == networkId && n.GroupName == groupName);
                    if (record != null)
                    {
                        return new PublicGroupChannel(record);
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
        /// Matches ServerChannelId only; if several rows share it, only the record Find returns is
        /// used.
        /// </summary>
        public PublicGroupChannel GetByServerId(string serverChannelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PublicGroupChannelRecord>(n => n.ServerChannelId == serverChannelId);
                    if (record != null)
                    {
                        return new PublicGroupChannel(record);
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
        /// Loads every row before building the channel objects. An empty table returns an empty
        /// list, and an error returns null.
        /// </summary>
        public List<PublicGroupChannel> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PublicGroupChannelRecord>().ToList().Select(c => new PublicGroupChannel(c))
                        .ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Filters by network on the table, materializes the matches, then builds one
        /// PublicGroupChannel per record. A network with no groups gives an empty list.
        /// </summary>
        public List<PublicGroupChannel> GetByNetworkId(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    return _connection.Table<PublicGroupChannelRecord>().Where(n => n.NetworkId == networkId).ToList()
                        .Select(c => new PublicGroupChannel(c)).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}

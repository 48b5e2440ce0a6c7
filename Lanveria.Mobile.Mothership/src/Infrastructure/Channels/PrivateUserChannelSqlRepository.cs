/*
 * Persists PrivateUserChannel objects as PrivateUserChannelRecord rows and rebuilds them on read.
 * Save inserts a whole row keyed by Id, or overwrites the existing one. Each lookup finds a single
 * record by network, local Id or server channel id and turns it into a channel through Create.
 * Every database call runs under the base class's _syncroot lock, and errors are logged and turn
 * into a null result or a skipped write.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class PrivateUserChannelSqlRepository : SqlRepositoryBase<PrivateUserChannelRecord>, PrivateUserChannelRepository
    {
        public PrivateUserChannelSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// The existence test only chooses between Insert and Update. On update, all six stored
        /// fields are replaced from the channel.
        /// </summary>
        public void Save(PrivateUserChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var existing = _connection.Find<PrivateUserChannelRecord>(n => n.Id == channel.Id);
                    var record = new PrivateUserChannelRecord(
                        channel.Id,
                        channel.NetworkId,
                        channel.ServerChannelId,
                        channel.EncryptionKey,
                        channel.LocalCreationTimeToken,
                        channel.ServerCreationTimeToken);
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
        /// Returns a single channel per network id. If several rows share that network id, only the
        /// record Find returns is used; null covers both no match and a failed query.
        /// </summary>
        public PrivateUserChannel GetByNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateUserChannelRecord>(n => n.NetworkId == networkId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public PrivateUserChannel GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<PrivateUserChannelRecord>(n => n.Id == channelId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public PrivateUserChannel GetByServerId(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    // Here channelId is compared with ServerChannelId, not with the local Id.
                    var record = _connection.Find<PrivateUserChannelRecord>(n => n.ServerChannelId == channelId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<PrivateUserChannel> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    // Materializes every record before mapping each one through Create. An empty
                    // table gives an empty list, while an error yields null.
                    return _connection.Table<PrivateUserChannelRecord>().ToList().Select(Create).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Passes the six stored fields to the constructor in the same order that Save passes them
        /// to the record constructor.
        /// </summary>
        private static PrivateUserChannel Create(PrivateUserChannelRecord record)
        {
            return new PrivateUserChannel(record.Id, record.NetworkId, record.ServerChannelId, record.EncryptionKey,
                record.LocalCreationTimeToken, record.ServerCreationTimeToken);
        }
    }
}

/*
 * Persists SyncChannel objects as SyncChannelRecord rows and rebuilds them on read. Save inserts a
 * row, or fully overwrites the one with the channel's Id. The lookups fetch one record by network,
 * local Id or server channel id, or all records, and convert each through Create. Database calls
 * run under the base class's _syncroot lock; exceptions are logged and turn into null results or
 * skipped writes.
 */
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Channels
{
    public class SyncChannelSqlRepository : SqlRepositoryBase<SyncChannelRecord>, SyncChannelRepository
    {
        public SyncChannelSqlRepository(IDatabaseConnection connection) : base(connection)
        {
        }

        /// <summary>
        /// Find runs only to choose between Insert and Update; its result is not merged, so every
        /// stored field is replaced. Doing both steps under one lock keeps two saves of a new
        /// channel on this instance from both inserting.
        /// </summary>
        public void Save(SyncChannel channel)
        {
            try
            {
                lock (_syncroot)
                {
                    var existing = _connection.Find<SyncChannelRecord>(n => n.Id == channel.Id);
                    var record = new SyncChannelRecord(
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
        /// Returns one channel per network id. If several rows share it, only the record Find
        /// returns is used; null covers both no match and a failed query.
        /// </summary>
        public SyncChannel GetByNetwork(string networkId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SyncChannelRecord>(n => n.NetworkId == networkId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public SyncChannel GetById(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SyncChannelRecord>(n => n.Id == channelId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Here channelId is compared with ServerChannelId, not with the local Id.
        /// </summary>
        public SyncChannel GetByServerId(string channelId)
        {
            try
            {
                lock (_syncroot)
                {
                    var record = _connection.Find<SyncChannelRecord>(n => n.ServerChannelId == channelId);
                    return record != null ? Create(record) : null;
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public List<SyncChannel> GetAll()
        {
            try
            {
                lock (_syncroot)
                {
                    // ToList reads all rows before Create maps them, so the mapping runs on
                    // in-memory records. An error returns null rather than an empty list.
                    return _connection.Table<SyncChannelRecord>().ToList().Select(Create).ToList();
                }
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Passes the six stored fields in the same order that Save gives them to the record
        /// constructor.
        /// </summary>
        private static SyncChannel Create(SyncChannelRecord record)
        {
            return new SyncChannel(record.Id, record.NetworkId, record.ServerChannelId, record.EncryptionKey,
                record.LocalCreationTimeToken, record.ServerCreationTimeToken);
        }
    }
}

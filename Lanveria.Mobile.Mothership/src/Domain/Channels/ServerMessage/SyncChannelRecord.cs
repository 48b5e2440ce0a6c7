/*
 * Maps one row of the SQLite table SyncChannel to a channel. The row pairs a local Id with the
 * channel's network, its server-side channel id, an encryption key string, and local and server
 * creation time tokens.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage
{
    [Table("SyncChannel")]
    public class SyncChannelRecord
    {
        /// <summary>
        /// sqlite-net needs a parameterless constructor to build the rows it reads back.
        /// </summary>
        public SyncChannelRecord()
        {
        }

        public SyncChannelRecord(string id, string networkId, string serverChannelId, string encryptionKey,
            long localCreationTimeToken, long serverCreationTimeToken)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            EncryptionKey = encryptionKey;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
        }

        /// <summary>
        /// The key is not auto-assigned, so callers must set Id before inserting, and sqlite-net
        /// rejects a second row with the same Id.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string EncryptionKey { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }
    }
}

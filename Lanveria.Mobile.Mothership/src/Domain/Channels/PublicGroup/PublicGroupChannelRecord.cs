/*
 * Defines the SQLite row for a public group channel; PublicGroupChannel's record constructor reads
 * it back column by column. The empty constructor lets the SQLite library create instances when it
 * loads rows.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    [Table("PublicGroupChannel")]
    public class PublicGroupChannelRecord
    {
        public PublicGroupChannelRecord()
        {
        }

        /// <summary>
        /// Arguments are positional, and several neighbours share a type, so a swapped pair still
        /// compiles but lands in the wrong columns.
        /// </summary>
        public PublicGroupChannelRecord(string id, string networkId, string serverChannelId, string groupName,
            string topic, string encryptionKey, bool hasUnreadMessages, bool isMuted, long localCreationTimeToken,
            long serverCreationTimeToken, int pendingHistoryReload, int? permissionsMap, string lastMessageId,
            int lastMessageType, int unReadMessageCount)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            GroupName = groupName;
            Topic = topic;
            EncryptionKey = encryptionKey;
            HasUnreadMessages = hasUnreadMessages;
            IsMuted = isMuted;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
            PendingHistoryReload = pendingHistoryReload;
            PermissionsMap = permissionsMap;
            LastMessageId = lastMessageId;
            LastMessageType = lastMessageType;
            UnReadMessageCount = unReadMessageCount;
        }

        /// <summary>
        /// Id is the primary key, so each channel is stored at most once.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string GroupName { get; set; }

        public string Topic { get; set; }

        public string EncryptionKey { get; set; }

        public bool HasUnreadMessages { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        /// <summary>
        /// The column is nullable, so a channel whose permissions have not arrived is stored as
        /// null rather than zero.
        /// </summary>
        public int? PermissionsMap { get; set; }

        public string LastMessageId { get; set; }

        public int LastMessageType { get; set; }

        public int UnReadMessageCount { get; set; }
    }
}

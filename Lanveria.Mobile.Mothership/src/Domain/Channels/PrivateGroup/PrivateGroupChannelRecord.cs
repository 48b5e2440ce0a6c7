/*
 * SQLite table row for a private group channel, read back by PrivateGroupChannel's record
 * constructor. The state is stored as its enum name in ChannelState, and the topic is stored in
 * Purpose.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    [Table("PrivateGroupChannel")]
    public class PrivateGroupChannelRecord
    {
        public PrivateGroupChannelRecord()
        {
        }

        /// <summary>
        /// LastMessageId, LastMessageType and UnReadMessageCount are not set here, so they stay
        /// null, 0 and 0 until assigned.
        /// </summary>
        public PrivateGroupChannelRecord(string id, string networkId, string serverChannelId, string groupName,
            string purpose, string channelState, string encryptionKey, bool hasUnreadMessages,
            string serverAcknowledgementChannelId, string serverBroadcastChannelId,
            bool isMuted, long localCreationTimeToken, long serverCreationTimeToken, int pendingHistoryReload,
            int memberCount)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            GroupName = groupName;
            Purpose = purpose;
            ChannelState = channelState;
            EncryptionKey = encryptionKey;
            HasUnreadMessages = hasUnreadMessages;
            ServerAcknowledgementChannelId = serverAcknowledgementChannelId;
            ServerBroadcastChannelId = serverBroadcastChannelId;
            IsMuted = isMuted;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
            PendingHistoryReload = pendingHistoryReload;
            MemberCount = memberCount;
        }

        /// <summary>
        /// Holds the local channel id, so there is one row per local channel.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string GroupName { get; set; }

        public string Purpose { get; set; }

        /// <summary>
        /// Must hold a PrivateGroupChannelState member name, for example "Established", because
        /// loading parses it with Enum.Parse.
        /// </summary>
        public string ChannelState { get; set; }

        public string EncryptionKey { get; set; }

        public bool HasUnreadMessages { get; set; }

        public string ServerAcknowledgementChannelId { get; set; }

        public string ServerBroadcastChannelId { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public int MemberCount { get; set; }

        /// <summary>
        /// Set from the channel's fields; LastMessageType uses the codes 1, 2, 4 and 5 that
        /// ReceiveMessage assigns.
        /// </summary>
        public string LastMessageId { get; set; }

        public int LastMessageType { get; set; }
        public int UnReadMessageCount { get; set; }
    }
}

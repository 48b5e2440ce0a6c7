/*
 * Defines the SQLite row stored for a private message channel, with one column per property. The
 * empty constructor lets the SQLite library create instances when it loads rows. The full
 * constructor fills every column at once.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    /// <summary>
    /// The table name is given explicitly, so renaming the class does not change which table rows
    /// are read from or written to.
    /// </summary>
    [Table("PrivateMessageChannel")]
    public class PrivateMessageChannelRecord
    {
        public PrivateMessageChannelRecord()
        {
        }

        /// <summary>
        /// Arguments are positional, and several neighbours share a type (strings, bools, longs,
        /// ints). Swapping two of them still compiles but stores the values in the wrong columns.
        /// </summary>
        public PrivateMessageChannelRecord(string id, string networkId, string userId, string counterPartyUserId,
            string serverChannelId, string serverAcknowledgementChannelId, string channelState, string encryptionKey,
            bool hasUnreadMessages, bool isHidden, bool isMuted, long localCreationTimeToken,
            long serverCreationTimeToken, int pendingHistoryReload, string lastMessageId, int lastMessageType,
            int unReadMessageCount)
        {
            Id = id;
            NetworkId = networkId;
            UserId = userId;
            CounterPartyUserId = counterPartyUserId;
            ServerChannelId = serverChannelId;
            ServerAcknowledgementChannelId = serverAcknowledgementChannelId;
            ChannelState = channelState;
            EncryptionKey = encryptionKey;
            HasUnreadMessages = hasUnreadMessages;
            IsHidden = isHidden;
            IsMuted = isMuted;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
            PendingHistoryReload = pendingHistoryReload;
            LastMessageId = lastMessageId;
            LastMessageType = lastMessageType;
            UnReadMessageCount = unReadMessageCount;
        }

        /// <summary>
        /// Id is the primary key, so two rows with the same Id cannot both be stored.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string NetworkId { get; set; }

        public string UserId { get; set; }

        public string CounterPartyUserId { get; set; }

        public string ServerChannelId { get; set; }

        public string ServerAcknowledgementChannelId { get; set; }

        public string ChannelState { get; set; }

        public string EncryptionKey { get; set; }

        public bool HasUnreadMessages { get; set; }

        public bool IsHidden { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public string LastMessageId { get; set; }

        public int LastMessageType { get; set; }
        public int UnReadMessageCount { get; set; }
    }
}

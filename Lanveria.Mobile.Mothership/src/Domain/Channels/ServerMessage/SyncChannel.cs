/*
 * Describes a server channel that holds its ids, key and creation time tokens. It always reports
 * itself open for communication and reports no unread messages, muting, members or last message.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage
{
    /// <summary>
    /// Channel on which the server sends network wide sync messages.
    /// </summary>
    public class SyncChannel : ServerChannel
    {
        /// <summary>
        /// All six values are set here, and their setters are private, so they do not change
        /// afterwards.
        /// </summary>
        public SyncChannel(string id, string networkId, string serverChannelId, string encryptionKey,
            long localCreationTimeToken, long serverCreationTimeToken)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            EncryptionKey = encryptionKey;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
        }

        public string Id { get; private set; }

        public string NetworkId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string EncryptionKey { get; private set; }

        /// <summary>
        /// These members return constants, so incoming messages leave no state to change; the
        /// members match PrivateUserChannel one for one.
        /// </summary>
        public bool IsOpenForCommunication => true;

        public bool HasUnreadMessages => false;

        public bool IsMuted => false;

        public long LocalCreationTimeToken { get; private set; }

        public long ServerCreationTimeToken { get; private set; }

        public int MemberCount => 0;

        public int UnReadMessageCount => 0;

        public string LastMessageId => null;

        public int LastMessageType => 0;
    }
}

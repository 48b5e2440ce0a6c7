/*
 * Read-only contract for a channel: ids, encryption key, state flags, counts and its last message.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public interface Channel
    {
        string Id { get; }

        string NetworkId { get; }

        string ServerChannelId { get; }

        string EncryptionKey { get; }

        bool IsOpenForCommunication { get; }

        bool HasUnreadMessages { get; }

        bool IsMuted { get; }

        long LocalCreationTimeToken { get; }

        long ServerCreationTimeToken { get; }

        int MemberCount { get; }

        int UnReadMessageCount { get; }

        string LastMessageId { get; }

        int LastMessageType { get; }
    }

    /// <summary>
    /// Int-backed, so Channel.LastMessageType values map directly; 0 is Unknown.
    /// </summary>
    public enum LastMessageTypeEnum : int
    {
        Unknown = 0,
        Text = 1,
        Media = 2,
        PinnedMedia = 3,
        Interactive = 4,
        Contact = 5
    }
}

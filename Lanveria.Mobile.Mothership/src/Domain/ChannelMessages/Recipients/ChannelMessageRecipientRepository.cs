/*
 * Storage contract for per-recipient records of a message. It covers insert, update and lookup,
 * bulk creation for private or patient group messages, and checks whether all recipients have been
 * delivered or have read the message.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients
{
    public interface ChannelMessageRecipientRepository
    {
        List<ChannelMessageRecipient> GetRecipientsOfMessage(string messageId);

        void Insert(ChannelMessageRecipient recipient);

        void Update(ChannelMessageRecipient recipient);

        /// <summary>
        /// Looks up a recipient by numeric network-user increment id; the next method uses the
        /// string user id instead.
        /// </summary>
        ChannelMessageRecipient Get(string messageId, int networkUserIncrementId);
        ChannelMessageRecipient GetUsingUserId(string messageId, string userId);

        void CreateRecordsForPrivateGroupMessage(string messageId, string privateGroupChannelId, string localUserId, string networkId);

        bool IsAllDelivered(string messageId);

        bool IsAllRead(string messageId);

        void CreateRecordsForPatientGroupMessage(string id, string serverChannelId, string userId, string networkId);

        /// <summary>
        /// Returns an int count from a batch move capped by maxrecords.
        /// </summary>
        int MoveRecordsFromMainToNew(int maxrecords, bool AddServerChannelId, bool CopyAllRecords);

        void RemoveRecordsForChannel(string channelId);
    }
}

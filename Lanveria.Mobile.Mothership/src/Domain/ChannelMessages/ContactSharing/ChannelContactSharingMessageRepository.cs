/*
 * Storage contract for contact-sharing messages: lookup, save, unsent messages per channel and
 * removal per channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
    public interface ChannelContactSharingMessageRepository
    {
        ChannelContactSharingMessage Get(string messageId);

        void Save(ChannelContactSharingMessage channelMessage);

        List<ChannelContactSharingMessage> GetUnsent(string channelId);

        void RemoveMessagesForChannel(string channelId);
    }
}

/*
 * Storage contract for media messages: lookup, save, query by state string, and removal per
 * channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public interface ChannelMediaMessageRepository
    {
        ChannelMediaMessage Get(string messageId);

        void Save(ChannelMediaMessage channelMessage);

        List<ChannelMediaMessage> GetMessagesByState(string state);

        void RemoveMessagesForChannel(string channelId);
    }
}

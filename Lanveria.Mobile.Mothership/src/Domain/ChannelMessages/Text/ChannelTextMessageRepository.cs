/*
 * Storage contract for text messages: lookup, save, unsent messages per channel and removal per
 * channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public interface ChannelTextMessageRepository
    {
        ChannelTextMessage Get(string messageId);

        void Save(ChannelTextMessage channelMessage);

        List<ChannelTextMessage> GetUnsent(string channelId);

        void RemoveMessagesForChannel(string channelId);
    }
}

/*
 * Storage contract for pinned media messages: lookup, save, state update, query by state string,
 * and removal per channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public interface ChannelPinnedMediaMessageRepository
    {
        ChannelPinnedMediaMessage Get(string messageId);

        void Save(ChannelPinnedMediaMessage channelMessage);

        void RemoveMessagesForChannel(string channelId);

        void UpdateState(ChannelPinnedMediaMessage message);

        List<ChannelPinnedMediaMessage> GetByState(string state);

    }
}

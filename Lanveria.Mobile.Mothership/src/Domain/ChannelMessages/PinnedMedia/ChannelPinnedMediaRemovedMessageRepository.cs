/*
 * Storage contract for pinned-media-removed messages, with the same operations: lookup, save,
 * state update, state query, and removal per channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public interface ChannelPinnedMediaRemovedMessageRepository
    {
        ChannelPinnedMediaRemovedMessage Get(string messageId);

        void Save(ChannelPinnedMediaRemovedMessage channelMessage);

        void RemoveMessagesForChannel(string channelId);

        void UpdateState(ChannelPinnedMediaRemovedMessage message);

        List<ChannelPinnedMediaRemovedMessage> GetByState(string state);

    }
}

/*
 * Declares pinned media storage keyed by int id, with lookups by message id or channel id and bulk
 * removal per channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface PinnedMediaRepository
    {
        PinnedMedia Get(int id);
        PinnedMedia GetByMessageId(string messageId);

        List<PinnedMedia> GetByChannelId(string channelId);

        void Save(PinnedMedia pinnedMedia);

        void Delete(PinnedMedia pinnedMedia);

        void RemoveMessagesForChannel(string channelId);
    }
}

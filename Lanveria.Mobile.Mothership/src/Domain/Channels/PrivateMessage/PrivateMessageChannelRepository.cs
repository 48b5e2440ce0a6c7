/*
 * Declares storage for private message channels, looked up by local id, server id, or a network
 * and user id pair, with saving, deletion, hiding and per-field updates.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public interface PrivateMessageChannelRepository
    {
        void SaveAllFields(PrivateMessageChannel channel);
        PrivateMessageChannel GetById(string channelId);
        PrivateMessageChannel GetByServerId(string serverChannelId);
        PrivateMessageChannel Get(string networkId, string userId);

        List<PrivateMessageChannel> GetAll();
        List<PrivateMessageChannel> GetChannelsWithState(string state);
        /// <summary>
        /// Delete takes the channel object, while Hide and UnHide take only its id.
        /// </summary>
        void Delete(PrivateMessageChannel channel);

        void Hide(string channelId);
        void UnHide(string channelId);
        void UpdateIsMuted(PrivateMessageChannel channel);

        void UpdateHasUnreadMessages(PrivateMessageChannel channel);

        void UpdatePendingHistoryReload(PrivateMessageChannel channel);
        void UpdateLastMessageReceived(PrivateMessageChannel channel);
    }
}

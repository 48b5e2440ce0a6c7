/*
 * Declares storage for private group channels, with lookups by network and group name, local id or
 * server id, whole saves, removal and per-field updates.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public interface PrivateGroupChannelRepository
    {
        void SaveAllFields(PrivateGroupChannel channel);
        PrivateGroupChannel Get(string networkId, string groupName);
        PrivateGroupChannel GetById(string channelId);

        PrivateGroupChannel GetByServerId(string channelId);
        List<PrivateGroupChannel> GetAll();
        List<PrivateGroupChannel> GetAllForNetwork(string networkId);
        void RemoveChannel(string channelId);
        List<PrivateGroupChannel> GetChannelsAwaitingInitialization();
        void UpdateTopic(PrivateGroupChannel channel);
        void UpdateHasUnreadMessages(PrivateGroupChannel channel);
        void UpdateIsMuted(PrivateGroupChannel privateGroupChannel);

        void UpdateGroupName(PrivateGroupChannel channel);

        void UpdatePendingHistoryReload(PrivateGroupChannel channel);

        /// <summary>
        /// Takes only a server channel id, not a channel, so whatever count it writes cannot come
        /// from the caller's object.
        /// </summary>
        void UpdateMemberCount(string serverChannelId);

        void UpdateLastMessageReceived(PrivateGroupChannel channel);
    }
}

/*
 * Declares storage for public group channels, with lookups by local id, server id, network and
 * group name, or network id, plus saving and two field updates.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public interface PublicGroupChannelRepository
    {
        PublicGroupChannel GetById(string channelId);

        PublicGroupChannel GetByServerId(string serverChannelId);

        PublicGroupChannel Get(string networkId, string groupName);

        void Save(PublicGroupChannel channel);

        List<PublicGroupChannel> GetAll();

        List<PublicGroupChannel> GetByNetworkId(string networkId);

        void UpdateLastMessageReceived(PublicGroupChannel channel);

        void UpdateHasUnreadMessages(PublicGroupChannel channel);

    }
}

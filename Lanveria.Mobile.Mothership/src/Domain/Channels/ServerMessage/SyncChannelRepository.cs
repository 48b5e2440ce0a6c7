/*
 * Declares storage for sync channels, found by network (one result), local id or server id, with
 * saving and listing.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage
{
    public interface SyncChannelRepository
    {
        SyncChannel GetByNetwork(string networkId);
        void Save(SyncChannel channel);
        SyncChannel GetById(string channelId);
        SyncChannel GetByServerId(string channelId);
        List<SyncChannel> GetAll();
    }
}

/*
 * Declares storage for private user channels; GetByNetwork returns a single channel, not a list,
 * while the other lookups go by local or server id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage
{
    public interface PrivateUserChannelRepository
    {
        void Save(PrivateUserChannel privateUserChannel);

        PrivateUserChannel GetByNetwork(string networkId);


        PrivateUserChannel GetById(string channelId);

        PrivateUserChannel GetByServerId(string channelId);

        List<PrivateUserChannel> GetAll();
    }
}

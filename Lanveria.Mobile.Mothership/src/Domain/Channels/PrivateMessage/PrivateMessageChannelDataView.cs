/*
 * Declares read-only queries returning basic views of private message channels, per network, by
 * server channel id or by local id.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public interface PrivateMessageChannelDataView
    {
        List<PrivateMessageChannelBasicView> GetAllChannelsForNetwork(string networkId);

        PrivateMessageChannelBasicView GetByServerId(string serverChannelId);

        PrivateMessageChannelBasicView GetById(string channelId);
    }
}

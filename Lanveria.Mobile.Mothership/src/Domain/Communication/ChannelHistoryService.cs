/*
 * Declares history loading for all channels, for a given list, or for one server channel, each
 * yielding a Task<bool>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public interface ChannelHistoryService
    {
        Task<bool> Fetch();

        Task<bool> Fetch(List<ActiveCommunicationChannel> channels, Action<int> streamCallbackComplete = null);

        Task<bool> Reload(string serverChannelId, Action<int> streamCallbackComplete = null);
    }
}

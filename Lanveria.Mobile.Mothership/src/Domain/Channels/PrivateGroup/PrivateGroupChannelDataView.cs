/*
 * Declares read-only queries for private group channels: basic views for a network or for one
 * server id, and one channel's members by network and server channel id.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public interface PrivateGroupChannelDataView
    {
        List<PrivateGroupChannelBasicView> GetAllChannelsForNetwork(string networkId);

        PrivateGroupChannelBasicView GetByServerId(string serverChannelId);

        List<GroupChannelMemberDataViewItem> GetMembers(string networkId, string serverChannelId);
    }
}

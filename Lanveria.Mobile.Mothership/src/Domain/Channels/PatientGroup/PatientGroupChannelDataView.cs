/*
 * Read-side queries for patient group channels by network or server id, and for their members.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public interface PatientGroupChannelDataView
    {
        List<PatientGroupChannelBasicView> GetAllChannelsForNetwork(string networkId);

        PatientGroupChannelBasicView GetByServerId(string serverChannelId);

        List<GroupChannelMemberDataViewItem> GetMembers(string networkId, string serverChannelId);
    }
}

/*
 * Per-network storage of default patient-group members, users and private groups, with add
 * operations and a clear.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public interface DefaultPatientGroupMemberRepository
    {
        List<DefaultPatientGroupPrivateGroupMember> GetPrivateGroups(string networkId);

        List<DefaultPatientGroupUserMember> GetUsers(string networkId);

        void AddUserMember(string networkId, string userId, bool isAdmin);

        void AddPrivateGroupMember(string networkId, string serverChannelId);

        void Clear(string networkId);
    }
}

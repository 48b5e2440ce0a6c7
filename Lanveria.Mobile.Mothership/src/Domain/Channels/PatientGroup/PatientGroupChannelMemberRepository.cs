/*
 * Membership storage for patient group channels: add, remove, check, fetch, promote or demote
 * members, and remove a whole channel.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public interface PatientGroupChannelMemberRepository
    {
        List<PatientGroupChannelMember> GetByServerId(string channelId);

        void AddMember(string channelId, string userId, bool isAdmin);

        void RemoveMember(string channelId, string userId);

        bool MemberExists(string channelId, string userId);

        PatientGroupChannelMember GetMember(string channelId, string userId);

        void RemoveChannel(string serverChannelId);

        void PromoteMember(string channelId, string userId);

        void DemoteMember(string channelId, string userId);
    }
}

/*
 * Declares the storage contract for patient group channels: whole-channel saves, lookups by local
 * id, server id or state, removal, and one update method per field group.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public interface PatientGroupChannelRepository
    {
        void SaveAllFields(PatientGroupChannel channel);
        /// <summary>
        /// GetById and GetByServerId both take a string named channelId, so callers must pick the
        /// one that matches the kind of id they hold.
        /// </summary>
        PatientGroupChannel GetById(string channelId);
        PatientGroupChannel GetByServerId(string channelId);
        List<PatientGroupChannel> GetAll();
        List<PatientGroupChannel> GetChannelsWithState(string state);
        void RemoveChannel(string channelId);

        List<PatientGroupChannel> GetChannelsAwaitingInitialization();

        void UpdateIsMuted(PatientGroupChannel channel);
        void UpdateHasUnreadMessages(PatientGroupChannel channel);
        void UpdatePatientDetailsAndIdentifiers(PatientGroupChannel channel);
        void UpdateLastUpdatedByUserIdAndTimeStamp(PatientGroupChannel channel);
        void UpdatePatientName(PatientGroupChannel channel);
        void UpdatePendingHistoryReload(PatientGroupChannel channel);
        void UpdateFlag(PatientGroupChannel channel);

        void UpdateLastMessageReceived(PatientGroupChannel channel);
    }
}

/*
 * Declares the deletions that remove a network's local data: messages of each kind, pinned media,
 * time tokens, each channel type and network users. Fifteen methods take a network id;
 * DeleteOrphanMessageRecipientRecords and ClearEventStream take none, so they are not scoped to
 * one network.
 */
namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public interface NetworkTerminationRepository
    {
        void DeleteAllChannelTextMessages(string networkId);
        
        void DeleteAllChannelInteractiveMessages(string networkId);
        
        void DeleteAllChannelMediaMessages(string networkId);

        void DeleteAllChannelPinnedMediaMessages(string networkId);

        void DeleteAllChannelPinnedMediaRemovedMessages(string networkId);

        void DeleteAllPinnedMedia(string networkId);

        void DeleteAllChannelContactSharingMessages(string networkId);

        void DeleteOrphanMessageRecipientRecords();

        void DeleteAllPubnubTimeTokensForChannels(string networkId);

        void DeleteAllPublicGroupChannels(string networkId);

        void DeleteAllPrivateMessageChannels(string networkId);

        void DeleteAllPrivateGroupChannels(string networkId);

        void DeleteAllPatientGroupChannels(string networkId);

        void DeleteAllSyncChannels(string networkId);

        void DeleteAllPrivateUserChannels(string networkId);

        void ClearEventStream();

        void DeleteAllNetworkUsers(string networkId);
    }
}

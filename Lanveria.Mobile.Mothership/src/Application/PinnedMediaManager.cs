/*
 * Downloads pinned-media records from the server and mirrors them into the local repositories.
 * FetchAllGroupsFromServer requests every pin for a network and hands the decoded reply to
 * AddPinnedMediaFromServer, which matches each item to a local channel by server channel id.
 * PopulatePinsForGroup does the same for one channel it is given. Both fetch paths wait on one
 * static semaphore shared by every instance. Both create a SharedMedia entry for an unseen content
 * URL before saving a PinnedMedia that points at its id. Failures are logged through Error() and
 * reported as false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Application
{
    public class PinnedMediaManager : SystemServiceBase
    {
        /// <summary>
        /// Static, so every PinnedMediaManager competes for the same single slot, and a fetch in
        /// one instance holds off fetches in all others until it releases.
        /// </summary>
        private static readonly SemaphoreSlim initializationSync = new SemaphoreSlim(1, 1);
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;
        private ChannelDataView _channelDataView;
        private SharedMediaRepository _sharedMediaRepository;
        private PinnedMediaRepository _pinnedMediaRepository;

        public PinnedMediaManager(EventBus eventBus, AppConfigRepository appConfigRepository, ApiClient apiClient,
            SecurityContext securityContext, ChannelDataView channelDataView, SharedMediaRepository sharedMediaRepository,
            PinnedMediaRepository pinnedMediaRepository)
        {
            _pinnedMediaRepository = pinnedMediaRepository;
            _sharedMediaRepository = sharedMediaRepository;
            _channelDataView = channelDataView;
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
        }

        /// <summary>
        /// Returns true only when the server answers with a success status and the body decodes to
        /// a non-null message. A lock timeout, a failed status or a thrown exception all end in
        /// false. statusUpdate is called once, before the request.
        /// </summary>
        public async Task<bool> FetchAllGroupsFromServer(Network network, Action<string> statusUpdate)
        {
            // Gives up after 30 seconds instead of queuing forever. On timeout the method returns
            // before the try block, so finally never releases a slot it did not take.
            var lockAquired = await initializationSync.WaitAsync(TimeSpan.FromSeconds(30));
            if (!lockAquired)
                return false;
            try
            {
                var message = new GetPinnedMessagesRequestMessage
                {
                    NetworkId = network.NetworkId
                }.EncodeMessage();
                statusUpdate("Fetching pinned media for " + network.NetworkName);
                var response = await _apiClient.PostAsyncWithRetry(new Uri( "https://api.service.example/api/sync/pins"), message, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var pinnedGroupsResponse = response.Response.DecodeMessage<GetPinnedMessagesResponseMessage>();
                    if (pinnedGroupsResponse != null)
                    {
                        AddPinnedMediaFromServer(pinnedGroupsResponse);
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                e.Error();
            }
            finally
            {
                if (lockAquired)
                    initializationSync.Release();
            }

            return false;
        }

        /// <summary>
        /// Items whose server channel id has no local channel are skipped. Shared media is looked
        /// up by content URL, so pins pointing at the same file share one record. An exception
        /// stops the loop and returns false, and items already saved stay saved.
        /// </summary>
        private bool AddPinnedMediaFromServer(GetPinnedMessagesResponseMessage pinnedMessages)
        {
            try
            {
                
                foreach (var pinned in pinnedMessages.Content.PinnedItems)
                {
                    var channel = _channelDataView.GetByServerChannelId(pinned.ServerChannelId);
                    if (channel != null)
                    {
                        var sharedMedia = _sharedMediaRepository.GetByContentUrl(pinned.ContentUrl);
                        if (sharedMedia == null)
                        {
                            // The item's media key arrives encrypted under the channel key and is
                            // decrypted here before storing. The title fills both title arguments.
                            sharedMedia = SharedMedia.CreateFromRemote(channel.Id, pinned.ThumbUrl,
                                pinned.ContentUrl, pinned.EncryptionKey.Decrypt(channel.EncryptionKey),
                                pinned.EncryptionKeyVersion, pinned.MimeType, pinned.Title, pinned.Title);
                            _sharedMediaRepository.Save(sharedMedia);
                        }

                        // A pin with the same message id is reused unchanged, so repeated syncs do
                        // not duplicate it, though it is saved again.
                        var existingPin = _pinnedMediaRepository.GetByMessageId(pinned.MessageId);
                        if (existingPin == null)
                        {
                            existingPin = new PinnedMedia(pinned.MessageId, channel.Id, pinned.Title, sharedMedia.Id);
                        }

                        _pinnedMediaRepository.Save(existingPin);
                    }
                    
                }

                return true;
            }
            catch (Exception e)
            {
                e.Error();
                return false;
            }
        }

        /// <summary>
        /// Every item is attached to the given channel, so unlike the network-wide path, no
        /// per-item channel lookup or skipping happens.
        /// </summary>
        internal async Task<bool> PopulatePinsForGroup(Channel channel)
        {
            // Uses a blocking Wait rather than WaitAsync, so the calling thread is held for up to
            // 30 seconds. lockAquired tells finally whether to release.
            var lockAquired = initializationSync.Wait(TimeSpan.FromSeconds(30));
            try
            {
                var message = new GetPinnedMessagesForChannelRequestMessage
                {
                    NetworkId = channel.NetworkId,
                    ServerChannelId = channel.ServerChannelId
                }.EncodeMessage();
                var response = await _apiClient.PostAsyncWithRetry(new Uri( "https://api.service.example/api/sync/pins_by_group"), message, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var pinnedGroupsResponse = response.Response.DecodeMessage<GetPinnedMessagesResponseMessage>();
                    // A true return means the loop finished and every item was stored.
                    if (pinnedGroupsResponse.HasErrors())
                        return false;

                    foreach (var pinned in pinnedGroupsResponse.Content.PinnedItems)
                    {
                        var sharedMedia = _sharedMediaRepository.GetByContentUrl(pinned.ContentUrl);
                        if (sharedMedia == null)
                        {
                            sharedMedia = SharedMedia.CreateFromRemote(channel.Id, pinned.ThumbUrl,
                                pinned.ContentUrl, pinned.EncryptionKey.Decrypt(channel.EncryptionKey),
                                pinned.EncryptionKeyVersion, pinned.MimeType, pinned.Title, pinned.Title);
                            _sharedMediaRepository.Save(sharedMedia);
                        }

                        var existingPin = _pinnedMediaRepository.GetByMessageId(pinned.MessageId);
                        if (existingPin == null)
                        {
                            existingPin = new PinnedMedia(pinned.MessageId, channel.Id, pinned.Title, sharedMedia.Id);
                        }

                        _pinnedMediaRepository.Save(existingPin);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                e.Error();
            }
            finally
            {
                // Releases only a slot that was taken. Otherwise the count would exceed its
                // maximum of one and Release would throw.
                if (lockAquired)
                    initializationSync.Release();
            }

            return false;
        }
    }
}

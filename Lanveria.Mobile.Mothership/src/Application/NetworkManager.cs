/*
 * Listens on the system event bus for network termination and new-network events, and keeps each
 * network's branding image current. Start subscribes once and starts a background branding check
 * on every call; Stop removes the subscriptions. Termination requests are queued under a lock and
 * drained by one background worker, guarded by a static interlocked flag. For each network the
 * worker deletes stored messages, channels, users and the event stream, rewrites the
 * initialized-network list and recycles images, then publishes NetworkTerminated once the queue is
 * empty. Branding is downloaded only when the revision in the security context is newer than the
 * stored one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Events;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Registers with the stream listener base under the name "NetworkManager" and is driven
    /// through the SystemService Start/Stop calls.
    /// </summary>
    public class NetworkManager : EventStreamListener, SystemService
    {
        private readonly EventBus _eventBus;
        private bool _started;
        /// <summary>
        /// Static, so every instance shares it: 0 means no termination worker is running and 1
        /// means one is. This keeps at most one drain loop per process.
        /// </summary>
        private static int _terminationInProgress;
        private readonly SecurityContext _securityContext;
        private readonly NetworkRepository _networkRepository;
        private readonly NetworkUserRepository _networkUserRepository;
        private readonly NetworkTerminationRepository _networkTerminationRepository;
        private readonly MediaService _mediaService;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityManager _securityManager;
        private readonly NetworkBrandingRepository _brandingRepository;
        private readonly ApiClient _apiClient;
        private readonly PlatformFileSystem _platformFileSystem;

        /// <summary>
        /// Serves as both the pending work list and its own lock object, because the event handler
        /// enqueues while the worker thread dequeues.
        /// </summary>
        private Queue<TerminateNetwork> _terminationCommands = new Queue<TerminateNetwork>();

        public NetworkManager(EventBus systemEventBus,
            StreamListenerSqlRepository streamListenerSqlRepository,
            SecurityContext securityContext, NetworkRepository networkRepository,
            NetworkUserRepository networkUserRepository,
            NetworkTerminationRepository networkTerminationRepository, MediaService mediaService,
            AppConfigRepository appConfigRepository, SecurityManager securityManager, NetworkBrandingRepository brandingRepository,
            ApiClient apiClient, PlatformFileSystem platformFileSystem) : base("NetworkManager",
            streamListenerSqlRepository, systemEventBus)
        {
            _eventBus = systemEventBus;
            _networkUserRepository = networkUserRepository;
            _networkTerminationRepository = networkTerminationRepository;
            _mediaService = mediaService;
            _appConfigRepository = appConfigRepository;
            _securityManager = securityManager;
            _brandingRepository = brandingRepository;
            _apiClient = apiClient;
            _platformFileSystem = platformFileSystem;
            _securityContext = securityContext;
            _networkRepository = networkRepository;
        }

        /// <summary>
        /// If Startup throws, _started stays false and the next Start retries the whole setup.
        /// Exceptions are logged and not rethrown.
        /// </summary>
        public void Start()
        {
            try
            {
                if (!_started)
                {
                    Startup();
                    Subscribe<TerminateNetwork>(TerminateNetwork);
                    Subscribe<NewNetworkAvailable>(NewNetworkAvailable);

                    _started = true;
                }

                // Runs even when already started, so calling Start again re-checks branding.
                CheckForUpdatedBranding();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        private void CheckForUpdatedBranding()
        {
            // Fire-and-forget: Start does not wait for downloads. LoadBrandingForNetwork catches
            // its own errors, so one failing network does not stop the rest.
            Task.Run(async () =>
            {
                try
                {
                    foreach (var networkContext in _securityContext.Networks)
                    {
                        await LoadBrandingForNetwork(networkContext);
                    }
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message,e);
                }
            });
        }

        private async Task LoadBrandingForNetwork(SecurityContext.NetworkContext networkContext)
        {
            try
            {
                // A revision of 0 means the network has no branding; nothing is fetched and any
                // existing file is left as it is.
                if (networkContext.BrandingRevision > 0)
                {
                    var currentBranding = _brandingRepository.Get(networkContext.NetworkId);
                    // A missing stored record counts as revision 0. With stored revision 2 and
                    // context revision 3, 2 < 3 triggers a fetch; with both at 3 nothing happens.
                    if ((currentBranding?.Revision ?? 0) < networkContext.BrandingRevision)
                    {
                        // GetBranding returns null on any failure, so the stored revision stays
                        // old and the next Start tries again.
                        var branding = await GetBranding(networkContext.NetworkId);
                        if (branding != null)
                        {
                            if (!string.IsNullOrWhiteSpace(branding.BrandingUrl))
                            {
                                var image = await _apiClient.GetFileWithRetry(branding.BrandingUrl);
                                // An empty or missing download returns before anything is saved,
                                // so the old revision stays in the repository and a later check
                                // retries.
                                if (image == null || image.Length == 0)
                                    return;
                                // The image is kept under the name networkId + ".branding". Any
                                // old file is deleted before the new bytes are saved.
                                if(_platformFileSystem.FileExistsWithName(networkContext.NetworkId+".branding"))
                                    _platformFileSystem.DeleteFileByName(networkContext.NetworkId+".branding");
                                _platformFileSystem.SaveFileByName(networkContext.NetworkId+".branding",image);
                            }
                            else if(_platformFileSystem.FileExistsWithName(networkContext.NetworkId+".branding"))
                                _platformFileSystem.DeleteFileByName(networkContext.NetworkId+".branding");
                            
                            // Saved only after the file step, so the stored revision advances only
                            // once the image on disk matches it.
                            _brandingRepository.Save(branding);
                            _eventBus.Publish(new NetworkBrandingChanged());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message,e);
            }
        }

        private void NewNetworkAvailable(NewNetworkAvailable e)
        {
            _securityManager.RefreshLoginFromServer();
        }

        /// <summary>
        /// Does not cancel a termination worker or branding task that is already running.
        /// </summary>
        public void Stop()
        {
            try
            {
                Unsubscribe<TerminateNetwork>(TerminateNetwork);
                Unsubscribe<NewNetworkAvailable>(NewNetworkAvailable);
                _started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message,e);
            }
        }

        private void TerminateNetwork(TerminateNetwork e)
        {
            LogManager.Debug("Termination of network " + e.NetworkId + " requested");
            // Enqueue first, then try to start the worker. If one is already running, its loop
            // picks up this command.
            lock (_terminationCommands)
                _terminationCommands.Enqueue(e);
            RunTermination();
        }

        private bool HasPendingTerminations()
        {
            lock (_terminationCommands)
                return _terminationCommands.Count > 0;
        }

        private void RunTermination()
        {
            // Exchange returns the previous value, so only the caller that flips 0 to 1 starts a
            // worker. Others return at once.
            if (Interlocked.Exchange(ref _terminationInProgress, 1) == 0)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // The queue is re-checked each pass, so commands added while a network is
                        // being deleted are handled in the same run.
                        while (HasPendingTerminations())
                        {
                            TerminateNetwork terminationCommand;
                            lock (_terminationCommands)
                            {
                                // Logged inside the lock so the count matches the queue at the
                                // moment of dequeue.
                                LogManager.Debug(
                                    $"Termination pending for {_terminationCommands.Count} networks");
                                terminationCommand = _terminationCommands.Dequeue();
                            }
                            LogManager.Debug("Terminating network " + terminationCommand.NetworkId);
                            
                            _networkTerminationRepository.DeleteAllChannelTextMessages(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllChannelMediaMessages(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllChannelInteractiveMessages(terminationCommand
                                .NetworkId);
                            _networkTerminationRepository.DeleteAllChannelContactSharingMessages(
                                terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllChannelPinnedMediaMessages(terminationCommand
                                .NetworkId);
                            _networkTerminationRepository.DeleteAllChannelPinnedMediaRemovedMessages(
                                terminationCommand
                                    .NetworkId);
                            _networkTerminationRepository.DeleteAllPinnedMedia(terminationCommand
                                .NetworkId);
                            // Runs after the per-network message deletions above, so it sees the
                            // records those deletions left behind.
                            _networkTerminationRepository.DeleteOrphanMessageRecipientRecords();

                            _networkTerminationRepository.DeleteAllPubnubTimeTokensForChannels(
                                terminationCommand.NetworkId);

                            _networkTerminationRepository.DeleteAllPatientGroupChannels(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllPrivateGroupChannels(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllPrivateMessageChannels(
                                terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllPublicGroupChannels(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllSyncChannels(terminationCommand.NetworkId);
                            _networkTerminationRepository.DeleteAllPrivateUserChannels(terminationCommand
                                .NetworkId);
                            // Takes no network id and clears the stream as a whole, not just this
                            // network's part.
                            _networkTerminationRepository.ClearEventStream();
                            _networkTerminationRepository.DeleteAllNetworkUsers(terminationCommand.NetworkId);

                            // Built from the current security context minus the terminated
                            // network. With networks A, B and C, terminating B stores "A;C".
                            _appConfigRepository.SetInitializedNetworks(string.Join(";", _securityContext.Networks
                                .Where(n => n.NetworkId != terminationCommand.NetworkId)
                                .Select(n => n.NetworkId)));
                            // Blocks the worker thread until image recycling finishes, so the next
                            // network does not start early.
                            _mediaService.RecycleImagesAsync().Wait();
                            LogManager.Debug("Terminated network " + terminationCommand.NetworkId);
                            // Pauses one second between networks.
                            await Task.Delay(1000);
                        }

                        // Published once per drained queue, not per network. It is skipped if any
                        // step throws.
                        _eventBus.Publish(new NetworkTerminated());
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message,e);
                    }
                    finally
                    {
                        // Resets the flag, then re-checks the queue. A command enqueued after the
                        // while check but before this reset found the flag at 1 and returned.
                        // Without this re-check it would wait until some later request arrived.
                        Interlocked.Exchange(ref _terminationInProgress, 0);
                        if (HasPendingTerminations())
                            RunTermination();
                    }
                });
            }
        }

        private async Task<NetworkBranding> GetBranding(string networkId)
        {
            try
            {
                // The request carries only the network id, encoded by the protocol layer.
                var requestMessage = new NetworkBrandingRequest() { NetworkId = networkId }.EncodeMessage();
                // Posts with the retry arguments shown and authenticates with the current API
                // token from the security context.
                var response = await _apiClient.PostAsyncWithRetry(
                    new Uri("https://api.service.example/api/sync/network_branding_url"),
                    requestMessage, 3, 1000, true, _securityContext.ApiToken);

                // A failed HTTP status or a false ResponseSuccess both fall through to the null
                // return.
                if (response.IsSuccessStatusCode)
                {
                    var content = response.Response.DecodeMessage<NetworkBrandingResponse>();
                    if (content.ResponseSuccess)
                    {
                        return new NetworkBranding(networkId, content.Content.BrandingRevision,
                            content.Content.BrandingUrl);
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message,e);
            }

            // Null covers every failure: bad status, unsuccessful response, or an exception during
            // the post or decode.
            return null;
        }
    }
}

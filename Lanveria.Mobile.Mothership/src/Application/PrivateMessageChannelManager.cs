/*
 * Manages one-to-one private message channels: it creates them locally and opens them on the
 * server, marks them established and initialized when the server reports them or the sync endpoint
 * lists them, and deletes a channel with all its stored messages when opening fails or a caller
 * removes it. Start subscribes four event handlers on the event bus and Stop removes them. A
 * one-minute scheduler tick retries channels still in Unknown state, then initializes channels
 * left in Established state. The retry, initialization and server-establishment flows all wait on
 * the static initializationSync semaphore for up to 30 seconds. Once a channel is initialized, its
 * queued unsent text messages are published with the channel key and the user's private key for
 * that network.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sentry;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Application.EventManagement;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Started comes from SystemServiceBase; Start and Stop are the only members here that set it.
    /// </summary>
    public class PrivateMessageChannelManager : SystemServiceBase
    {
        
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PrivateMessageChannelRepository _privateMessageChannelRepository;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;
        private readonly ChannelTextMessageRepository _channelTextMessageRepository;
        private readonly ChannelInteractiveMessageRepository _channelInteractiveMessageRepository;
        private readonly ChannelContactSharingMessageRepository _channelContactSharingMessageRepository;
        private readonly ChannelPublisherService _channelPublisherService;
        private readonly TimeTokenProvider _timeTokenProvider;
        private readonly ChannelMediaMessageRepository _channelMediaMessageRepository;
        private readonly MediaService _mediaService;
        private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
        private readonly ChannelPinnedMediaRemovedMessageRepository _channelPinnedMediaRemovedMessageRepository;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        private readonly ChannelMessageRecipientRepository _channelMessageRecipientRepository;
        private readonly NetworkRepository _networkRepository;
        private object syncRoot = new object();
        
        public PrivateMessageChannelManager(
            EventBus eventBus,
            AppConfigRepository appConfigRepository,
            PrivateMessageChannelRepository privateMessageChannelRepository,
            ApiClient apiClient,
            SecurityContext securityContext,
            ChannelTextMessageRepository channelTextMessageRepository,
            ChannelPublisherService channelPublisherService,
            TimeTokenProvider timeTokenProvider,
            ChannelInteractiveMessageRepository channelInteractiveMessageRepository,
            ChannelContactSharingMessageRepository channelContactSharingMessageRepository,
            ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository,
            ChannelPinnedMediaRemovedMessageRepository channelPinnedMediaRemovedMessageRepository,
            PinnedMediaRepository pinnedMediaRepository,
            ChannelMediaMessageRepository channelMediaMessageRepository,
            MediaService mediaService,
            ChannelMessageRecipientRepository channelMessageRecipientRepository,
            NetworkRepository networkRepository)
        {
           
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _privateMessageChannelRepository = privateMessageChannelRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
            _channelTextMessageRepository = channelTextMessageRepository;
            _channelInteractiveMessageRepository = channelInteractiveMessageRepository;
            _channelContactSharingMessageRepository = channelContactSharingMessageRepository;
            _channelPublisherService = channelPublisherService;
            this._timeTokenProvider = timeTokenProvider;
            _channelMediaMessageRepository = channelMediaMessageRepository;
            _mediaService = mediaService;
            _pinnedMediaRepository = pinnedMediaRepository;
            _channelPinnedMediaMessageRepository = channelPinnedMediaMessageRepository;
            _channelPinnedMediaRemovedMessageRepository = channelPinnedMediaRemovedMessageRepository;
            _channelMessageRecipientRepository = channelMessageRecipientRepository;
            _networkRepository = networkRepository;
        }

        /// <summary>
        /// Returns early when Started is already set, so handlers are never subscribed twice; if
        /// subscribing throws, the exception is logged and swallowed and Started stays false.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (Started) return;
                
                // The compiler picks the Handler overload that matches each event type argument,
                // so each event type reaches its own private handler.
                _eventBus.Subscribe<PrivateMessageChannelOpened>(Handler);
                _eventBus.Subscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Subscribe<UserLeftNetwork>(Handler);
                _eventBus.Subscribe<PrivateUnknownChannel>(Handler);

                Started = true;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }
        
        /// <summary>
        /// Unsubscribes without checking Started, then clears the flag so a later Start subscribes
        /// again.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _eventBus.Unsubscribe<PrivateMessageChannelOpened>(Handler);
                _eventBus.Unsubscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Unsubscribe<UserLeftNetwork>(Handler);
                _eventBus.Unsubscribe<PrivateUnknownChannel>(Handler);

                Started = false;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Only arrivals of text, media, interactive or contact-sharing messages on an unknown
        /// channel trigger a server fetch; other message types are ignored. Networks are tried in
        /// repository order, and the loop stops at the first network whose listing added the
        /// unknown server channel.
        /// </summary>
        private async void Handler(PrivateUnknownChannel evt)
        {
            if (evt.MessageType == typeof(ChannelTextMessageArrived) ||
                evt.MessageType == typeof(ChannelMediaMessageArrived) ||
                evt.MessageType == typeof(ChannelInteractiveMessageArrived) ||
                evt.MessageType == typeof(ChannelContactSharingMessageArrived))
            {
                var networks = _networkRepository.GetAll();

                foreach (var network in networks)
                {
                    if (await FetchAllP2PsFromServer(network, evt))
                    {
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// RetryOpenChannels blocks on the semaphore and holds it across its first await, so
        /// CheckForUninitializedChannels usually waits for the retry pass to release it, or gives
        /// up after 30 seconds.
        /// </summary>
        private void Handler(SystemSchedulerOneMinuteFired systemSchedulerOneMinuteFired)
        {
            RetryOpenChannels();
            CheckForUninitializedChannels();
        }
        
        /// <summary>
        /// The repository lookup takes the network id and the counterparty's user id, so this finds
        /// the private channel with the user who left; with no such channel nothing is posted.
        /// </summary>
        private void Handler(UserLeftNetwork evt)
        {
            try
            {
                var privateMessageChannel = _privateMessageChannelRepository.Get(evt.NetworkId, evt.UserId);
                
                if (privateMessageChannel != null)
                {
                    _eventBus.Publish(SendBotMessage.UsingChannelId(privateMessageChannel.NetworkId, privateMessageChannel.Id,
                        "This person has left the network"));
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }
        
        /// <summary>
        /// Waits asynchronously for the shared semaphore; if 30 seconds pass without it, the method
        /// returns without doing work or releasing. It processes channels in Established state,
        /// stamps each as initialized with a fresh time token, saves it, then resends its unsent
        /// text messages.
        /// </summary>
        private async void CheckForUninitializedChannels()
        {
            var lockSecured = await initializationSync.WaitAsync(TimeSpan.FromSeconds(30));

            try
            {
                if (!lockSecured) return;

                // The repository filters by the state's enum name as a string, not by the enum
                // value.
                var channels = _privateMessageChannelRepository.GetChannelsWithState(PrivateMessageChannel.PrivateMessageChannelState.Established.ToString());

                foreach (var channel in channels)
                {
                    // A new time token is fetched for each channel, so channels in one pass can
                    // get different initialization tokens.
                    channel.Initialized(await _timeTokenProvider.GetCurrentTimeToken());
                    
                    _privateMessageChannelRepository.SaveAllFields(channel);
                
                    var unsentMessages = _channelTextMessageRepository.GetUnsent(channel.Id);

                    // A null result means there is nothing to send for this channel, and the loop
                    // moves to the next channel.
                    if (unsentMessages == null) continue;

                    // GetUnsent results are narrowed again to those whose state is exactly Unsent.
                    foreach (var unsentMessage in unsentMessages.Where(n => n.State == ChannelMessageState.Unsent))
                    {
                        // First throws when the security context has no entry for the channel's
                        // network; the outer catch then logs it and ends the whole pass, skipping
                        // the remaining channels.
                        var myPrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                        unsentMessage.SendUnsent(_channelPublisherService, channel.ServerChannelId, channel.EncryptionKey, myPrivateKey);
                        // Saved after SendUnsent so the stored message reflects whatever state the
                        // send left it in.
                        _channelTextMessageRepository.Save(unsentMessage);
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
            finally
            {
                // Release happens only when the wait succeeded; releasing a semaphore created with
                // a maximum of one while it is free would throw.
                if (lockSecured)
                {
                    initializationSync.Release();
                }
            }
        }
        
        /// <summary>
        /// Uses a blocking Wait of up to 30 seconds. Each channel still in Unknown state gets a new
        /// open request. On success the channel is saved; on failure the channel and every message
        /// stored for it are deleted.
        /// </summary>
        private async void RetryOpenChannels()
        {
            var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                if (!lockSecured) return;
                
                var channels = _privateMessageChannelRepository.GetChannelsWithState(PrivateMessageChannel.PrivateMessageChannelState.Unknown.ToString());
                
                foreach (var channel in channels)
                {
                    if (await channel.Open(_apiClient, "https://api.messaging.example/api/channels.open", _securityContext.ApiToken))
                    {
                        _privateMessageChannelRepository.SaveAllFields(channel);
                    }
                    else
                    {
                        LogManager.Error($"Error creating P2P {channel.Id} with {channel.CounterPartyUserId} on {channel.NetworkId}");
                        
                        try
                        {
                            // A removal failure is caught here, so one bad channel does not stop
                            // the loop from retrying the others.
                            RemovePrivateMessage(channel);
                        
                            LogManager.Debug($"Removed P2P {channel.Id} with {channel.CounterPartyUserId} on {channel.NetworkId}");
                        }
                        catch (Exception exception)
                        {
                            LogManager.Error(exception.Message, exception);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
            finally
            {
                if (lockSecured)
                {
                    initializationSync.Release();
                }
            }
        }
        
        /// <summary>
        /// Returns null when the user would be messaging themselves, when the server open fails, or
        /// on any exception. An existing channel with this counterparty is reused without a server
        /// call. A new one is stored first, then opened on the server, and is removed again if
        /// opening fails.
        /// </summary>
        public async Task<PrivateMessageChannel> OpenPrivateMessageChannel(string networkId, string userId, string counterPartyUserId)
        {
            var visibilityChanged = false;
            
            try
            {
                if (userId == counterPartyUserId)
                {
                    return null;
                }
                
                var channel = _privateMessageChannelRepository.Get(networkId, counterPartyUserId);

                if (channel == null)
                {
                    // A fresh short GUID becomes the local channel id; the server channel id is
                    // assigned later by Establish.
                    channel = new PrivateMessageChannel(ShortGuid.NewGuid(), networkId, userId, counterPartyUserId, true);

                    _privateMessageChannelRepository.SaveAllFields(channel);

                    if (!await channel.Open(_apiClient, "https://api.messaging.example/api/channels.open", _securityContext.ApiToken))
                    {
                        LogManager.Error($"Error creating P2P {channel.Id} with {channel.CounterPartyUserId} on {channel.NetworkId}");
                        
                        try
                        {
                            RemovePrivateMessage(channel);
                            
                            LogManager.Debug($"Removed P2P {channel.Id} with {channel.CounterPartyUserId} on {channel.NetworkId}");
                        }
                        catch (Exception exception)
                        {
                            LogManager.Error(exception.Message, exception);
                        }
                        
                        return null;
                    }
                    
                    channel.Visible = true;
                    _privateMessageChannelRepository.SaveAllFields(channel);
                    // A newly opened channel always reports a visibility change of true.
                    _eventBus.Publish(new PrivateMessageChannelCreatedLocally(channel.NetworkId, channel.Id, channel.CounterPartyUserId, true));
                }
                else
                {
                    // Example: a channel that was hidden reports true; one that was already
                    // visible reports false, though the event is published either way.
                    if (!channel.Visible) visibilityChanged = true;
                    
                    channel.Visible = true;
                    _privateMessageChannelRepository.SaveAllFields(channel);
                    _eventBus.Publish(new PrivateMessageChannelCreatedLocally(channel.NetworkId, channel.Id, channel.CounterPartyUserId, visibilityChanged));
                }
                
                return channel;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return null;
            }
        }
        
        /// <summary>
        /// Server notifications that a private channel was opened all go through
        /// ChannelEstablishedOnServer.
        /// </summary>
        private void Handler(PrivateMessageChannelOpened evt)
        {
            ChannelEstablishedOnServer(evt);
        }

        /// <summary>
        /// The counterparty is whichever of UserId1 and UserId2 is not the current user; for
        /// example, if UserId1 is the current user, UserId2 is used. If no local channel exists,
        /// one is created in Pending state. Establish records the server ids, key and creation
        /// token. Initialization and the resend of unsent messages run only when the channel is not
        /// yet EstablishedAndInitialized, while PrivateMessageChannelEstablished is published in
        /// both cases.
        /// </summary>
        protected async void ChannelEstablishedOnServer(PrivateMessageChannelOpened evt)
        {
            LogManager.Debug($"Channel Established on server for private message channel");
            
            // The body runs even when this wait times out; only the release in finally depends on
            // lockSecured.
            var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                var channel = _privateMessageChannelRepository.Get(evt.NetworkId, evt.UserId1 == _securityContext.UserId ? evt.UserId2 : evt.UserId1) ?? new PrivateMessageChannel(
                    ShortGuid.NewGuid(), 
                    evt.NetworkId, 
                    _securityContext.UserId, 
                    _securityContext.UserId == evt.UserId1 ?  evt.UserId2 : evt.UserId1, 
                    PrivateMessageChannel.PrivateMessageChannelState.Pending, 
                    true);

                channel.Establish(
                    evt.ServerChannelId,
                    evt.AcknowledgementServerChannelId,
                    evt.EncryptionKey,
                    evt.ServerCreationTimeToken);

                // Saved right after Establish so the server ids and key are stored before the time
                // token await below.
                _privateMessageChannelRepository.SaveAllFields(channel);

                if (channel.State != PrivateMessageChannel.PrivateMessageChannelState.EstablishedAndInitialized)
                {
                    channel.Initialized(await _timeTokenProvider.GetCurrentTimeToken());
                    _privateMessageChannelRepository.SaveAllFields(channel);
                
                    var unsentMessages = _channelTextMessageRepository.GetUnsent(channel.Id);

                    if (unsentMessages != null)
                    {
                        foreach (var unsentMessage in unsentMessages.Where(n => n.State == ChannelMessageState.Unsent))
                        {
                            var myPrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                            unsentMessage.SendUnsent(_channelPublisherService, channel.ServerChannelId, channel.EncryptionKey, myPrivateKey);
                            _channelTextMessageRepository.Save(unsentMessage);
                        }
                    }

                    // ChannelEstablished is published only on the path that initializes the
                    // channel here.
                    _eventBus.Publish(new ChannelEstablished(channel.ServerChannelId));
                }

                _eventBus.Publish(new PrivateMessageChannelEstablished(channel.NetworkId, channel.Id, channel.ServerChannelId, channel.CounterPartyUserId));
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                // Besides the log, the exception is also sent to the error-tracking SDK.
                SentrySdk.CaptureException(exception);
            }
            finally
            {
                if (lockSecured)
                {
                    initializationSync.Release();
                }
            }
        }

        /// <summary>
        /// Posts the sync request, passing 3 and 1000 as retry arguments, and decodes each response
        /// with the user's keys for this network. Channels already known by server id are skipped;
        /// the rest are added until one matches the event's server channel id, and then true is
        /// returned at once, leaving later entries unadded. A non-success status, no match, or an
        /// exception all give false.
        /// </summary>
        public async Task<bool> FetchAllP2PsFromServer(Network network, PrivateUnknownChannel evt)
        {
            try
            {
                // One time token taken before the request is used for every channel added from
                // this response.
                var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();
                var getPrivateMessageChannelsRequest = new GetPrivateMessageChannelsRequestMessage {NetworkId = network.NetworkId}.EncodeMessage();
            
                LogManager.Debug($"Fetching private channels for {network.NetworkName}");
            
                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging.example/api/sync/private_message_groups_by_member"),
                    getPrivateMessageChannelsRequest, 3, 1000, true, _securityContext.ApiToken);
            
                if (response.IsSuccessStatusCode)
                {
                    // First throws when the security context has no keys for this network; the
                    // catch turns that into a false result.
                    var getPrivateMessageChannelsResponses = response.Response.DecodeArrayOfEncryptedMessages<GetPrivateMessageChannelsResponseMessage>(_securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);
			
                    var index = 0;
                
                    foreach (var getPrivateMessageChannelsResponse in getPrivateMessageChannelsResponses)
                    {
                        // Because known channels are skipped before the id check, an unknown
                        // channel that already exists locally never makes this method return true.
                        if (_privateMessageChannelRepository.GetByServerId(getPrivateMessageChannelsResponse.Content.ChannelId) != null)
                        {
                            continue;
                        }
                    
                        // The counter counts only new channels while the total is the full list;
                        // for example, with 5 listed and 3 already known, the log shows 1/5 and
                        // 2/5.
                        index++;
                        LogManager.Debug($"Adding private channel {index}/{getPrivateMessageChannelsResponses.Count}");
                        
                        // The result is ignored, so a listing with fewer than two members is still
                        // compared against the event's id.
                        AddChannelIfNotExisting(getPrivateMessageChannelsResponse, currentTimeToken);

                        if (getPrivateMessageChannelsResponse.Content.ChannelId == evt.ServerChannelId)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
            
            return false;
        }
        
        /// <summary>
        /// Same request and decoding as FetchAllP2PsFromServer, but every listed channel is
        /// processed, including ones stored locally, and progress is reported through statusUpdate.
        /// Returns true for any success status, even if individual channels fail to be added;
        /// returns false on a failed request or an exception.
        /// </summary>
        public async Task<bool> InitializeChannels(Network network, Action<string> statusUpdate)
        {
            try
            {
                var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();
                var getPrivateMessageChannelsRequest = new GetPrivateMessageChannelsRequestMessage {NetworkId = network.NetworkId}.EncodeMessage();
            
                statusUpdate($"Fetching private channels for {network.NetworkName}");
            
                var response = await _apiClient.PostAsyncWithRetry(
                    new Uri("https://api.messaging.example/api/sync/private_message_groups_by_member"),
                    getPrivateMessageChannelsRequest, 3, 1000, true, _securityContext.ApiToken);
            
                if (response.IsSuccessStatusCode)
                {
                    var getPrivateMessageChannelsResponses 
                        = response.Response.DecodeArrayOfEncryptedMessages<GetPrivateMessageChannelsResponseMessage>(
                            _securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);
			
                    var index = 0;
                
                    foreach (var getPrivateMessageChannelsResponse in getPrivateMessageChannelsResponses)
                    {
                        index++;
                        // Here the counter counts every entry, so the progress message runs from
                        // 1/N to N/N.
                        statusUpdate($"Adding private channel {index}/{getPrivateMessageChannelsResponses.Count}");
                        AddChannelIfNotExisting(getPrivateMessageChannelsResponse, currentTimeToken);
                    }

                    return true;
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }

            return false;
        }
        
        /// <summary>
        /// A channel already stored under this server id is not skipped: it is established and
        /// initialized again with the given token and saved. Otherwise a channel is created whose
        /// counterparty is the first member that is not the current user. Fewer than two members
        /// gives false, as does any exception, for example when every member is the current user.
        /// </summary>
        private bool AddChannelIfNotExisting(GetPrivateMessageChannelsResponseMessage pm, long currentTimeToken)
        {
            try
            {
                if (pm.Content.Members.Length < 2)
                {
                    return false;
                }

                var channel = _privateMessageChannelRepository.GetByServerId(pm.Content.ChannelId) ?? new PrivateMessageChannel(
                    ShortGuid.NewGuid(), 
                    pm.Content.NetworkId, 
                    _securityContext.UserId, 
                    pm.Content.Members.First(n => n.UserId != _securityContext.UserId).UserId, 
                    true);

                channel.Establish(
                    pm.Content.ChannelId,
                    pm.Content.AcknowledgementChannelId,
                    EncryptionKey.FromRsaKeys(pm.Content.ChannelPrivateKey, pm.Content.ChannelPublicKey).Serialize(),
                    currentTimeToken);

                // Initializing right after Establish, with the same token, lets synced channels
                // skip the separate initialization pass.
                channel.Initialized(currentTimeToken);
            
                _privateMessageChannelRepository.SaveAllFields(channel);
            
                _eventBus.Publish(new PrivateMessageChannelEstablished(channel.NetworkId, channel.Id, channel.ServerChannelId, channel.CounterPartyUserId));
                // Both events are published for every channel added or refreshed here, unlike
                // ChannelEstablishedOnServer, which publishes ChannelEstablished only on first
                // initialization.
                _eventBus.Publish(new ChannelEstablished(channel.ServerChannelId));
                return true;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }

        /// <summary>
        /// The channel is hidden by its local id; the network id is used only for the published
        /// event.
        /// </summary>
        public void HideChannel(string networkId, string channelId)
        {
            try
            {
                _privateMessageChannelRepository.Hide(channelId);
                _eventBus.Publish(new PrivateMessageChannelHidden(networkId, channelId));
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Mirrors HideChannel: the repository changes by local id, and the network id only labels
        /// the event.
        /// </summary>
        public void UnHideChannel(string networkId, string channelId)
        {
            try
            {
                _privateMessageChannelRepository.UnHide(channelId);
                _eventBus.Publish(new PrivateMessageChannelMadeVisible(networkId, channelId));
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }

        /// <summary>
        /// Static with a count of one, so every instance in the process shares the same single
        /// slot.
        /// </summary>
        private static SemaphoreSlim initializationSync = new SemaphoreSlim(1, 1);
        
        /// <summary>
        /// Deletes the channel row, then each message store keyed by the local channel id, and the
        /// recipient records keyed by the server channel id when one is set. Removal events are
        /// published for both the main and the acknowledgement server channel ids. Any failure is
        /// logged and rethrown, so callers decide whether to continue.
        /// </summary>
        private void RemovePrivateMessage(PrivateMessageChannel channel)
        {
            try
            {
                _privateMessageChannelRepository.Delete(channel);
                                        
                _channelTextMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelInteractiveMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaRemovedMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelContactSharingMessageRepository.RemoveMessagesForChannel(channel.Id);
                _pinnedMediaRepository.RemoveMessagesForChannel(channel.Id);

                if (channel.ServerChannelId != null)
                {
                    _channelMessageRecipientRepository.RemoveRecordsForChannel(channel.ServerChannelId);
                }
                
                // The returned task is not awaited, so image recycling may still be running when
                // the events below are published.
                _mediaService.RecycleImagesAsync();
                
                // A channel that never got server ids publishes these events with null ids.
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerChannelId));
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerAcknowledgementChannelId));
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                throw;
            }
        }
        
        /// <summary>
        /// Runs synchronously despite returning a Task. If the lookup yields null, reading
        /// ServerChannelId throws and the method returns false; a failure rethrown by
        /// RemovePrivateMessage also gives false.
        /// </summary>
        public async Task<bool> RemoveP2PAsync(string channelId)
        {
            try
            {
                var channel = _privateMessageChannelRepository.GetById(channelId);
                var serverId = channel.ServerChannelId;

                RemovePrivateMessage(channel);
                return true;
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
                return false;
            }
        }
    }
}

/*
 * Keeps the device's store of private group channels in step with the server, both by reacting to
 * group events on the event bus and by pulling group data from the server on demand. Start
 * subscribes the handlers. Each handler updates the channel or member repositories, posts a bot
 * message into the group through the event bus, and publishes PrivateGroupChannelChanged. Bringing
 * a group to the initialized state goes through InitializeGroup. That method fetches details,
 * members and pins as asked, stores the members, marks the channel initialized, sends queued text
 * messages and announces the group. The static initializationSync semaphore makes the one-minute
 * retry, server-opened channels and full group downloads take turns with initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sentry;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Application.EventManagement;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Application service that turns server-side group events and sync responses into local
    /// channel, member and message records. It also exposes the calls for creating, leaving and
    /// downloading groups.
    /// </summary>
    public class PrivateGroupChannelManager : SystemServiceBase
    {
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PrivateGroupChannelRepository _privateGroupChannelRepository;
        private readonly EventBus _eventBus;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;
        private readonly ChannelTextMessageRepository _channelTextMessageRepository;
        private readonly PrivateGroupChannelMemberRepository _privateGroupChannelMemberRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ChannelMediaMessageRepository _channelMediaMessageRepository;
        private readonly NetworkRepository _networkRepository;
        private readonly TimeTokenProvider _timeTokenProvider;
        private readonly PinnedMediaManager _pinnedMediaManager;
        private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
        private readonly ChannelPinnedMediaRemovedMessageRepository _channelPinnedMediaRemovedMessageRepository;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        private readonly InternetConnectionMonitor _internetConnectionMonitor;
        private readonly ChannelPublisherService _channelPublisherService;
        private readonly MediaService _mediaService;
        /// <summary>
        /// Static with a count of one, so a single holder runs at a time across every instance of
        /// this manager. Every user waits at most 30 seconds and releases only when its Wait
        /// returned true. Releasing a SemaphoreSlim(1, 1) that is already free would throw.
        /// </summary>
        private static SemaphoreSlim initializationSync = new SemaphoreSlim(1, 1);
        private Dictionary<String, object> _channelSynchronizationObjects = new Dictionary<string, object>();
        private object _collectionAccessSyncRoot = new object();
        private readonly ChannelInteractiveMessageRepository _channelInteractiveMessageRepository;
        private readonly ChannelMessageRecipientRepository _channelMessageRecipientRepository;
        private readonly ChannelContactSharingMessageRepository _channelContactSharingMessageRepository;

        /// <summary>
        /// Only stores the injected services; no call is made and nothing is checked here.
        /// </summary>
        public PrivateGroupChannelManager(EventBus eventBus, AppConfigRepository appConfigRepository, PrivateGroupChannelRepository privateGroupChannelRepository, ApiClient apiClient, SecurityContext securityContext, ChannelTextMessageRepository channelTextMessageRepository, PrivateGroupChannelMemberRepository privateGroupChannelMemberRepository, NetworkUserManager networkUserManager, ChannelMediaMessageRepository channelMediaMessageRepository, NetworkRepository networkRepository, TimeTokenProvider timeTokenProvider, PinnedMediaManager pinnedMediaManager, ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository, ChannelPinnedMediaRemovedMessageRepository channelPinnedMediaRemovedMessageRepository, PinnedMediaRepository pinnedMediaRepository, InternetConnectionMonitor internetConnectionMonitor, ChannelPublisherService channelPublisherService, MediaService mediaService, ChannelInteractiveMessageRepository channelInteractiveMessageRepository, ChannelMessageRecipientRepository channelMessageRecipientRepository, ChannelContactSharingMessageRepository channelContactSharingMessageRepository)
        {
            _pinnedMediaManager = pinnedMediaManager;
            _channelPinnedMediaMessageRepository = channelPinnedMediaMessageRepository;
            _channelPinnedMediaRemovedMessageRepository = channelPinnedMediaRemovedMessageRepository;
            _pinnedMediaRepository = pinnedMediaRepository;
            _internetConnectionMonitor = internetConnectionMonitor;
            _channelPublisherService = channelPublisherService;
            _mediaService = mediaService;
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _privateGroupChannelRepository = privateGroupChannelRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
            _channelTextMessageRepository = channelTextMessageRepository;
            _privateGroupChannelMemberRepository = privateGroupChannelMemberRepository;
            _networkUserManager = networkUserManager;
            _channelMediaMessageRepository = channelMediaMessageRepository;
            _channelInteractiveMessageRepository = channelInteractiveMessageRepository;
            _channelContactSharingMessageRepository = channelContactSharingMessageRepository;
            _networkRepository = networkRepository;
            _timeTokenProvider = timeTokenProvider;
            _channelMessageRecipientRepository = channelMessageRecipientRepository;
        }

        /// <summary>
        /// The Started check makes repeated calls harmless. Started becomes true only after all
        /// eleven subscriptions succeed, and any exception is logged rather than thrown.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (Started)
                    return;

                _eventBus.Subscribe<PrivateGroupChannelOpened>(Handler);
                _eventBus.Subscribe<PrivateGroupMemberJoined>(Handler);
                _eventBus.Subscribe<PrivateGroupMemberLeft>(Handler);
                _eventBus.Subscribe<PrivateGroupMemberYouLeft>(Handler);
                _eventBus.Subscribe<PrivateGroupBroadcastHistoryReceived>(Handler);
                _eventBus.Subscribe<PrivateGroupRenamed>(Handler);
                _eventBus.Subscribe<PrivateGroupTopicUpdated>(Handler);
                _eventBus.Subscribe<PrivateGroupAdminPromoted>(Handler);
                _eventBus.Subscribe<PrivateGroupAdminDemoted>(Handler);
                _eventBus.Subscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Subscribe<PrivateGroupUnknownChannel>(Handler);
                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

        }

        /// <summary>
        /// Clears Started before unsubscribing, then removes the same eleven handlers Start added.
        /// It does not check Started first.
        /// </summary>
        public override void Stop()
        {
            try
            {
                Started = false;
                _eventBus.Unsubscribe<PrivateGroupChannelOpened>(Handler);
                _eventBus.Unsubscribe<PrivateGroupMemberJoined>(Handler);
                _eventBus.Unsubscribe<PrivateGroupMemberLeft>(Handler);
                _eventBus.Unsubscribe<PrivateGroupMemberYouLeft>(Handler);
                _eventBus.Unsubscribe<PrivateGroupBroadcastHistoryReceived>(Handler);
                _eventBus.Unsubscribe<PrivateGroupRenamed>(Handler);
                _eventBus.Unsubscribe<PrivateGroupTopicUpdated>(Handler);
                _eventBus.Unsubscribe<PrivateGroupAdminPromoted>(Handler);
                _eventBus.Unsubscribe<PrivateGroupAdminDemoted>(Handler);
                _eventBus.Unsubscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Unsubscribe<PrivateGroupUnknownChannel>(Handler);

            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        /// Periodic retry for channels that were saved as established but never finished
        /// initializing. Wait blocks the calling thread for up to 30 seconds. When the lock is not
        /// obtained, the tick does nothing and the next tick tries again.
        /// </summary>
        private async void Handler(SystemSchedulerOneMinuteFired systemSchedulerOneMinuteFired)
        {
            Boolean lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                if (!lockSecured)
                    return;

                // Don't do anything if we are not connected
                if (_internetConnectionMonitor.ConnectionState == InternetConnectionStates.Disconnected)
                    return;


                // InitializeGroup runs here with its defaults, so details, members and pins are
                // all fetched again. A channel whose initialization fails is not passed to
                // Initialized and is left as it was.
                foreach (PrivateGroupChannel privateGroupChannel in _privateGroupChannelRepository.GetChannelsAwaitingInitialization())
                {
                    LogManager.Info("Found private group channel requiring initialization - " + privateGroupChannel.ServerChannelId);
                    await InitializeGroup(privateGroupChannel, await _timeTokenProvider.GetCurrentTimeToken());
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            finally
            {
                if (lockSecured)
                    initializationSync.Release();
            }
        }

        /// <summary>
        /// Reacts only when a text, media, interactive or contact-sharing message arrived for a
        /// channel the device does not know. Other message types are ignored.
        /// </summary>
        private async void Handler(PrivateGroupUnknownChannel evt)
        {
            if (evt.MessageType == typeof(ChannelTextMessageArrived) || evt.MessageType == typeof(ChannelMediaMessageArrived) || evt.MessageType == typeof(ChannelInteractiveMessageArrived) || evt.MessageType == typeof(ChannelContactSharingMessageArrived))
            {

                var networks = _networkRepository.GetAll();

                // Fetch all groups from all networks until we find the one we are seeing.
                foreach (Network network in networks)
                {
                    // Each call takes and releases the semaphore on its own. The loop stops at the
                    // first network whose download added the missing channel, so later networks
                    // are not queried.
                    if (await FetchAllGroupsFromServer(network, evt))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Admin demotion. An unknown member is first stored with the event's IsAdmin flag. The
        /// demotion, bot message and change event then follow only if the member was unknown or was
        /// still an admin. A replayed demotion for a member already stored as non-admin therefore
        /// changes nothing and posts nothing.
        /// </summary>
        private async void Handler(PrivateGroupAdminDemoted evt)
        {
            try
            {
                var member = _privateGroupChannelMemberRepository.GetMember(evt.ServerChannelId, evt.UserId);

                if (member == null)
                {
                    _privateGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);
                }

                if (member == null || member.IsAdmin)
                {
                    // Runs after AddMember, so a member that was just added is demoted too.
                    _privateGroupChannelMemberRepository.DemoteMember(evt.ServerChannelId, evt.UserId);

                    var displayName = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId, displayName + " is no longer a group admin");
                    _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.AdminDemoted));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Mirror of the demotion handler. The promotion, announcement and change event happen only
        /// when the member was unknown or not yet an admin, so a repeated promotion stays silent.
        /// </summary>
        private async void Handler(PrivateGroupAdminPromoted evt)
        {
            try
            {
                var member = _privateGroupChannelMemberRepository.GetMember(evt.ServerChannelId, evt.UserId);
                if (member == null)
                    _privateGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);

                if (member == null || !member.IsAdmin)
                {
                    _privateGroupChannelMemberRepository.PromoteMember(evt.ServerChannelId, evt.UserId);
                    var displayName = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId, displayName + " has been promoted to a group admin");
                    _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.AdminPromoted));

                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

        }

        /// <summary>
        /// Sets the topic on the loaded channel and persists just that field, then announces it.
        /// For an unknown server channel id, SetTopic throws. The error is logged and no message or
        /// event follows.
        /// </summary>
        private void Handler(PrivateGroupTopicUpdated evt)
        {
            try
            {
                var channel = _privateGroupChannelRepository.GetByServerId(evt.ServerChannelId);

                channel.SetTopic(evt.Topic);

                _privateGroupChannelRepository.UpdateTopic(channel);

                SendBotMessage(evt.NetworkId, evt.ServerChannelId, "The group's topic has been changed to: " + evt.Topic);

                _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.TopicUpdated));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Same sequence as the topic handler, but for the group name: update the entity, persist
        /// the name, post a bot message, publish Renamed.
        /// </summary>
        private void Handler(PrivateGroupRenamed evt)
        {
            try
            {
                var channel = _privateGroupChannelRepository.GetByServerId(evt.ServerChannelId);

                channel.SetGroupName(evt.GroupName);

                _privateGroupChannelRepository.UpdateGroupName(channel);

                SendBotMessage(evt.NetworkId, evt.ServerChannelId, "The group has been renamed to: " + evt.GroupName);

                _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.Renamed));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Replays only membership and admin changes from a broadcast history batch, through the
        /// same handlers used for live events. Those handlers are async void and are called without
        /// await. The loop therefore moves on once a handler reaches its first await, and the
        /// lookups of several replayed events can overlap.
        /// </summary>
        private void Handler(PrivateGroupBroadcastHistoryReceived evt)
        {
            foreach (var message in evt.Messages)
            {
                // We only need to look for membership changes.  
                if (message is PrivateGroupMemberJoined)
                {
                    Handler((PrivateGroupMemberJoined)message);
                }

                if (message is PrivateGroupMemberLeft)
                {
                    Handler((PrivateGroupMemberLeft)message);
                }

                if (message is PrivateGroupMemberYouLeft)
                {
                    Handler((PrivateGroupMemberYouLeft)message);
                }

                if (message is PrivateGroupAdminPromoted)
                {
                    Handler((PrivateGroupAdminPromoted)message);
                }

                if (message is PrivateGroupAdminDemoted)
                {
                    Handler((PrivateGroupAdminDemoted)message);
                }

            }
        }

        /// <summary>
        /// The local user left the group; the channel is looked up by its server id and fully
        /// removed. An unknown channel is ignored.
        /// </summary>
        private void Handler(PrivateGroupMemberYouLeft evt)
        {
            try
            {
                PrivateGroupChannel channel = _privateGroupChannelRepository.GetByServerId(evt.ChannelId);

                if (channel != null)
                {
                    RemovePrivateGroup(channel);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Removes the member first, then posts the leave message and recounts members. This runs
        /// whether or not the member was stored, so the message is posted either way.
        /// </summary>
        private async void Handler(PrivateGroupMemberLeft evt)
        {
            try
            {
                _privateGroupChannelMemberRepository.RemoveMember(evt.ServerChannelId, evt.UserId);

                // The display name may need a server lookup, so everything after this line runs
                // only when that lookup completes.
                var displayName = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                SendBotMessage(evt.NetworkId, evt.ServerChannelId, displayName + " has left the group");
                _privateGroupChannelRepository.UpdateMemberCount(evt.ServerChannelId);

                _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.MemberLeft));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Member joined. The member is always stored, but it is announced only when the channel is
        /// fully initialized and the member was not already known. While a channel is still
        /// initializing, joins are stored silently.
        /// </summary>
        private async void Handler(PrivateGroupMemberJoined evt)
        {
            try
            {
                var channel = _privateGroupChannelRepository.GetByServerId(evt.ServerChannelId);

                // Checked before AddMember, so it reflects whether the member was stored before
                // this event.
                var memberExists = _privateGroupChannelMemberRepository.MemberExists(evt.ServerChannelId, evt.UserId);

                _privateGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);

                // For an unknown server channel id, channel is null and this line throws after the
                // member was already stored. The error is logged and the member count is not
                // updated.
                if (channel.State == PrivateGroupChannel.PrivateGroupChannelState.EstablishedAndInitialized)
                {
                    var displayName = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                    // Only announce members we didn't know about yet
                    if (!memberExists)
                    {
                        SendBotMessage(evt.NetworkId, evt.ServerChannelId, displayName + " has joined the group " + (evt.IsAdmin ? "as an admin" : ""));
                        _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.MemberJoined));
                    }
                }

                // Runs for initialized and uninitialized channels alike, so the stored count
                // follows every join that reaches this point.
                _privateGroupChannelRepository.UpdateMemberCount(evt.ServerChannelId);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Server confirmed a channel open; the work is in ChannelEstablishedOnServer.
        /// </summary>
        private void Handler(PrivateGroupChannelOpened eventNotification)
        {
            ChannelEstablishedOnServer(eventNotification);
        }

        /// <summary>
        /// Deletes everything stored for a group, then tells the rest of the app. Message and pin
        /// data are keyed by the local Id. Member and recipient records are keyed by
        /// ServerChannelId and are skipped when the channel never reached the server. An exception
        /// partway through stops the remaining steps and is only logged.
        /// </summary>
        private void RemovePrivateGroup(PrivateGroupChannel channel)
        {
            try
            {
                // Built before any deletion, from the channel object passed in, and published
                // last, after the stored data is gone.
                PrivateGroupRemoved eventNotification = new PrivateGroupRemoved
                {
                    ChannelId = channel.Id,
                    ServerChannelId = channel.ServerChannelId
                };

                _privateGroupChannelRepository.RemoveChannel(channel.Id);
                if (channel.ServerChannelId != null)
                {
                    _privateGroupChannelMemberRepository.RemoveChannel(channel.ServerChannelId);
                }
                _channelTextMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelInteractiveMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaRemovedMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelContactSharingMessageRepository.RemoveMessagesForChannel(channel.Id);
                _pinnedMediaRepository.RemoveMessagesForChannel(channel.Id);
                if (channel.ServerChannelId != null)
                {
                    _channelMessageRecipientRepository.RemoveRecordsForChannel(channel.ServerChannelId);
                }
                // Started without await, so removal does not wait for image cleanup to finish.
                _mediaService.RecycleImagesAsync();
                // One removal notice for each of the three server channels: main, acknowledgement
                // and broadcast. These are published even when their ids are null.
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerChannelId));
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerAcknowledgementChannelId));
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerBroadcastChannelId));
                _eventBus.Publish(eventNotification);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Leaves a group by its local id and returns true only when the local copy was removed. A
        /// group never established on the server is removed locally without a server call.
        /// Otherwise the server is asked to remove the current user first. Any other server result
        /// keeps the group and returns false. An unknown id makes channel null, which throws and
        /// yields false.
        /// </summary>
        public async Task<Boolean> RemoveGroupAsync(String channelId)
        {
            try
            {
                PrivateGroupChannel channel = _privateGroupChannelRepository.GetById(channelId);

                if (channel.ServerChannelId != null)
                {
                    var status = (await channel.RemoveMember(_apiClient, "https://api.groupmessaging.example/api/groups.leave", _securityContext.UserId, _securityContext.ApiToken)).Result;

                    // FailedMemberNotFound also counts as success: the server no longer lists the
                    // user, so the local copy can go.
                    if (status == PrivateGroupChannel.RemoveMemberResult.Results.Success || status == PrivateGroupChannel.RemoveMemberResult.Results.FailedMemberNotFound)
                    {
                        RemovePrivateGroup(channel);
                        return true;
                    }
                }
                else
                {
                    RemovePrivateGroup(channel);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Creates a group on the server and, on success, saves it and publishes
        /// PrivateGroupChannelCreatedLocally. Returns a failed result when the server refuses, and
        /// null when an exception occurs. The saved channel has no server ids yet. They arrive
        /// later with PrivateGroupChannelOpened, which finds this channel by matching its
        /// MessageCorrelationId to this Id.
        /// </summary>
        public async Task<OpenPrivateGroupChannelResult> OpenPrivateGroupChannel(String networkId, String groupName, String purpose, List<String> memberUserIds, List<String> adminUserIds)
        {
            try
            {
                PrivateGroupChannel channel = new PrivateGroupChannel(ShortGuid.NewGuid(), networkId, groupName, purpose);

                // Plain members are memberUserIds minus adminUserIds, and every admin id is added
                // with the admin flag. Example: members [a, b, c] and admins [c, d] give a, b as
                // members and c, d as admins, so d is included even though it is not in
                // memberUserIds.
                var members = memberUserIds.Except(adminUserIds).Select(userId => new PrivateGroupChannelMember(userId, false)).Union(adminUserIds.Select(userId => new PrivateGroupChannelMember(userId, true))).ToList();

                if (await channel.Open(members, _apiClient, "https://api.groupmessaging.example/api/groups.open", _securityContext.UserId, _securityContext.ApiToken))
                {
                    _privateGroupChannelRepository.SaveAllFields(channel);

                    _eventBus.Publish(new PrivateGroupChannelCreatedLocally(channel.NetworkId, channel.Id, channel.GroupName));
                }
                else
                {
                    return new OpenPrivateGroupChannelResult(false, null);
                }

                return new OpenPrivateGroupChannelResult(true, channel);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Bot messages are published as a SendBotMessage command addressed by server channel id
        /// rather than delivered here. The type needs its full global name because, inside this
        /// class, the simple name SendBotMessage refers to this method.
        /// </summary>
        private void SendBotMessage(String networkId, String serverChannelId, String message)
        {
            _eventBus.Publish(global::Lanveria.Mobile.Mothership.Application.SendBotMessage.UsingServerChannelId(networkId, serverChannelId, message));
        }

        /// <summary>
        /// Handles the server's confirmation that a group channel exists. A channel already stored
        /// under that server id is ignored, which absorbs duplicate events. A correlation id
        /// matching a local Id means the group was created on this device. Otherwise a new local
        /// channel is built from the event's name and topic. Errors outside the inner block are
        /// also reported to Sentry.
        /// </summary>
        private async void ChannelEstablishedOnServer(PrivateGroupChannelOpened evt)
        {
            try
            {
                if (_privateGroupChannelRepository.GetByServerId(evt.ServerChannelId) != null)
                {
                    // We already know about this channel
                    return;
                }

                PrivateGroupChannel channel = _privateGroupChannelRepository.GetById(evt.MessageCorrelationId);
                bool isLocalChannel = true;
                if (channel == null)
                {
                    isLocalChannel = false;
                    channel = new PrivateGroupChannel(ShortGuid.NewGuid(), evt.NetworkId, evt.GroupName, evt.Topic);
                }

                // Establishing and saving happen before the lock is requested, so the channel is
                // stored as established even if the lock times out and initialization is skipped
                // here.
                channel.Establish(evt.ServerChannelId, evt.AcknowledgementServerChannelId, evt.BroadcastChannelId, evt.EncryptionKey, evt.ServerCreationTimeToken, evt.IsMuted);

                _privateGroupChannelRepository.SaveAllFields(channel);

                if (evt.IsMuted)
                {
                    SendBotMessage(channel.NetworkId, channel.ServerChannelId, "This channel has been muted automatically");
                }

                Boolean lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

                try
                {
                    if (!lockSecured)
                        return;

                    // A group created on this device already has its name and topic and fetches
                    // only members. A group first seen from the server also fetches details and
                    // pins.
                    await InitializeGroup(channel, await _timeTokenProvider.GetCurrentTimeToken(), !isLocalChannel, !isLocalChannel);
                    _eventBus.Publish(new Domain.Channels.PrivateGroup.PrivateGroupChannelChanged(evt.ServerChannelId, PrivateGroupChannelOperation.OpenedOnServer));
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
                finally
                {
                    if (lockSecured)
                        initializationSync.Release();
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                SentrySdk.CaptureException(e);
            }
        }

        /// <summary>
        /// Brings an established channel to the initialized state. It fetches details and pins when
        /// asked, and members when none are passed in. Any failed fetch returns false before
        /// members are written or Initialized is called. It does not take initializationSync
        /// itself, so callers that already hold it can call it without blocking.
        /// </summary>
        private async Task<bool> InitializeGroup(PrivateGroupChannel channel, long currentTimeToken, bool loadDetails = true, bool loadPins = true, List<PrivateGroupMemberArgument> members = null)
        {
            try
            {
                if (loadDetails)
                {
                    if (!await FetchGroupDetails(channel))
                    {
                        return false;
                    }
                }

                if (members == null)
                {
                    members = await FetchGroupMembersFromServer(channel);
                    // Null from the fetch means failure. An empty list would continue and
                    // initialize the group with no members.
                    if (members == null)
                    {
                        return false;
                    }
                }
                
                if (loadPins)
                {
                    if (!await _pinnedMediaManager.PopulatePinsForGroup(channel))
                    {
                        return false;
                    }
                }

                // If we are here we are fully instantiated and don't need to redownload things.            
                foreach (PrivateGroupMemberArgument args in members)
                {
                    // Members are stored only after all fetches succeed, so a failed attempt
                    // leaves the member repository untouched for this group.
                    _privateGroupChannelMemberRepository.AddMember(channel.ServerChannelId, args.UserId, args.IsAdmin);
                }

                channel.Initialized(currentTimeToken);

                _privateGroupChannelRepository.SaveAllFields(channel);

                _privateGroupChannelRepository.UpdateMemberCount(channel.ServerChannelId);
                
                // Queued text messages can only be sent once the channel has its server id and
                // encryption key, which is why this comes after Initialized and the save.
                SendUnsentMessages(channel);

                _eventBus.Publish(new PrivateGroupChannelEstablished(channel.NetworkId, channel.Id, channel.ServerChannelId, channel.GroupName));
                // The established events go out before the display-name lookups below, so they are
                // not delayed by server lookups.
                _eventBus.Publish(new ChannelEstablished(channel.ServerChannelId));

                List<String> memberNames = new List<string>();
                foreach (PrivateGroupMemberArgument args in members)
                {
                    var displayName = await _networkUserManager.GetUserHandleWithServerLookup(channel.NetworkId, args.UserId);
                    memberNames.Add(displayName);
                }

                // One handle per line followed by the closing phrase. Two members with handles X
                // and Y give "X\r\nY\r\nhave been added to the group". An empty list gives just
                // "\r\nhave been added to the group".
                var message = String.Join("\r\n", memberNames) + "\r\nhave been added to the group";
                SendBotMessage(channel.NetworkId, channel.ServerChannelId, message);
                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Downloads the group's name and topic and saves them to the channel. Returns false on a
        /// non-success status, on an unknown_member error (after removing the group locally), or on
        /// any exception. Errors with other codes do not stop the method, which goes on to decode
        /// the response.
        /// </summary>
        private async Task<bool> FetchGroupDetails(PrivateGroupChannel channel)
        {
            try
            {
                String request = new GetPrivateGroupChannelDetailsRequestMessage
                {
                    ServerChannelId = channel.ServerChannelId,
                    NetworkId = channel.NetworkId
                }.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/sync/private_group_by_member"), request, 3, 1000, true, _securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    if (response.HasApiErrors())
                    {
                        foreach (var error in response.GetApiErrors())
                        {
                            if (error.Code == "unknown_member")
                            {
                                // We likely have a situation where the following sequence occurred
                                // User 1: leaves groups
                                // User 2: Sends group info update
                                // User 1: Gets group info update - App errors out because you can't fetch a group you're not in.
                                // Remove from channel. 
                                RemovePrivateGroup(channel);
                                return false;
                            }
                        }

                    }

                    // The payload key in the response is decrypted with the user's own keys for
                    // the group's network and becomes the symmetric key for the content. If the
                    // security context has no entry for that network, First throws and the method
                    // returns false.
                    var symmetricKey = EncryptionKey.FromSymmetricKey(LanveriaEncryption.Decrypt(response.Response.GetPayloadKey(), _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyKeys), MessageVersion.One).Serialize();
                    var responseMessage = response.Response.DecodeEncryptedMessage<GetPrivateGroupChannelDetailsResponseMessage>(symmetricKey);

                    channel.SetGroupName(responseMessage.Content.GroupName);
                    channel.SetTopic(responseMessage.Content.Topic);
                    _privateGroupChannelRepository.SaveAllFields(channel);

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Sends the channel's queued text messages; other message kinds are not handled here. A
        /// null list means nothing is sent. Results are filtered again by the Unsent state before
        /// each message is sent.
        /// </summary>
        private void SendUnsentMessages(PrivateGroupChannel channel)
        {
            List<ChannelTextMessage> messages = _channelTextMessageRepository.GetUnsent(channel.Id);
            if (messages == null)
                return;

            foreach (ChannelTextMessage message in messages.Where(m => m.State == ChannelMessageState.Unsent))
            {
                var myPrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                // The message encrypts with the channel key and signs with the user's private key
                // for this network.
                message.SendUnsent(_channelPublisherService, channel.ServerChannelId, channel.EncryptionKey, myPrivateKey);
                // Saved after each send, so the state change made by SendUnsent is kept for that
                // message.
                _channelTextMessageRepository.Save(message);
            }

        }

        /// <summary>
        /// Returns the server's member list, or null for any failure: a non-success status,
        /// response errors, missing content or an exception. Callers must tell null apart from an
        /// empty list. Unlike the other sync calls here, the response is decoded without
        /// decryption.
        /// </summary>
        private async Task<List<PrivateGroupMemberArgument>> FetchGroupMembersFromServer(PrivateGroupChannel privateGroupChannel)
        {
            try
            {
                String request = new GetPrivateGroupChannelMembersRequestMessage
                {
                    ServerChannelId = privateGroupChannel.ServerChannelId
                }.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/sync/private_group_members"), request, 3, 1000, true, _securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    GetPrivateGroupChannelMembersResponseMessage responseMessage = response.Response.DecodeMessage<GetPrivateGroupChannelMembersResponseMessage>();

                    if (responseMessage.HasErrors() || responseMessage.Content == null)
                    {
                        return null;
                    }

                    return responseMessage.Content.Members.Select(m => new PrivateGroupMemberArgument(m.UserId, m.IsAdmin)).ToList();
                }


                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Downloads every group for one network while holding initializationSync, looking for the
        /// channel named by evt. Returns false when the lock is not obtained within 30 seconds.
        /// Groups already stored are skipped. The method returns true as soon as the missing
        /// channel has been added, so groups listed after it are left for a later download.
        /// </summary>
        public async Task<Boolean> FetchAllGroupsFromServer(Network network, PrivateGroupUnknownChannel evt)
        {
            Boolean lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                if (!lockSecured)
                    return false;

                // Requested once and awaited per group. Awaiting the same task again yields the
                // same value, so every group gets the same time token.
                var currentTimeToken = _timeTokenProvider.GetCurrentTimeToken();

                String request = new GetPrivateGroupChannelsRequestMessage
                {
                    NetworkId = network.NetworkId
                }.EncodeMessage();

                LogManager.Debug("Fetching private groups for " + network.NetworkName);

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/sync/private_groups_by_member"), request, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    List<GetPrivateGroupChannelsResponseMessage> messages = response.Response.DecodeArrayOfEncryptedMessages<GetPrivateGroupChannelsResponseMessage>(_securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);
                    foreach (GetPrivateGroupChannelsResponseMessage group in messages)
                    {
                        if (_privateGroupChannelRepository.GetByServerId(group.Content.ChannelId) == null)
                        {
                            LogManager.Debug("Adding private group " + group.Content.GroupName);
                            // AddGroupFetchedFromServer initializes the group directly, without
                            // taking the lock again, so holding it here cannot block that call.
                            await AddGroupFetchedFromServer(group, await currentTimeToken);
                            // If the missing channel was already stored, it is skipped above and
                            // never matches, and the method ends with false.
                            if (group.Content.ChannelId == evt.ServerChannelId)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }


            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);

            }
            finally
            {
                if (lockSecured)
                    initializationSync.Release();
            }

            return false;
        }


        /// <summary>
        /// Full download of a network's groups, with progress text passed to statusUpdate. Unlike
        /// the other overload, every listed group is processed, including ones already stored.
        /// Those are updated in place. Returns true once the response has been handled and false on
        /// a failed request or exception.
        /// </summary>
        public async Task<Boolean> FetchAllGroupsFromServer(Network network, Action<String> statusUpdate)
        {
            Boolean lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                var currentTimeToken = _timeTokenProvider.GetCurrentTimeToken();

                String request = new GetPrivateGroupChannelsRequestMessage
                {
                    NetworkId = network.NetworkId
                }.EncodeMessage();

                statusUpdate.Invoke("Fetching private groups for " + network.NetworkName);

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.groupmessaging.example/api/sync/private_groups_by_member"), request, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    List<GetPrivateGroupChannelsResponseMessage> messages = response.Response.DecodeArrayOfEncryptedMessages<GetPrivateGroupChannelsResponseMessage>(_securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);
                    foreach (GetPrivateGroupChannelsResponseMessage group in messages)
                    {
                        statusUpdate.Invoke("Adding private group " + group.Content.GroupName);
                        // Each group's result is not checked, so a group that fails to store or
                        // initialize does not change the true result.
                        await AddGroupFetchedFromServer(group, await currentTimeToken);
                    }

                    return true;
                }


            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);

            }
            finally
            {
                if (lockSecured)
                    initializationSync.Release();
            }

            return false;
        }

        /// <summary>
        /// Stores a group from the listing and initializes it. An existing channel with that server
        /// id is reused, and its name, topic, keys and channel ids are overwritten. The encryption
        /// key is built from the RSA key pair in the listing.
        /// </summary>
        private async Task<Boolean> AddGroupFetchedFromServer(GetPrivateGroupChannelsResponseMessage group, long currentTimeToken)
        {
            try
            {
                PrivateGroupChannel channel = _privateGroupChannelRepository.GetByServerId(group.Content.ChannelId);
                if (channel == null)
                {
                    channel = new PrivateGroupChannel(ShortGuid.NewGuid(), group.Content.NetworkId, group.Content.ChannelId);
                }

                channel.SetGroupName(group.Content.GroupName);
                channel.SetTopic(group.Content.Topic);
                channel.Establish(group.Content.ChannelId, group.Content.AcknowledgementChannelId, group.Content.BroadcastChannelId, EncryptionKey.FromRsaKeys(group.Content.ChannelPrivateKey, group.Content.ChannelPublicKey).Serialize(), currentTimeToken, group.Content.IsMuted);

                _privateGroupChannelRepository.SaveAllFields(channel);

                // Details and pins are not fetched, and the members come from the listing, so no
                // further member request is made.
                await InitializeGroup(channel, currentTimeToken, false, false, group.Content.Members.Select(m => new PrivateGroupMemberArgument(m.UserId, m.IsAdmin)).ToList());

                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Decides whether the current user may leave the group. It may leave if it is the only
        /// member, if the list is empty, or if another admin remains. Examples: [me] gives true,
        /// [me, a non-admin] gives false, and [me, an admin] gives true. An error also returns
        /// true.
        /// </summary>
        public Boolean CheckIfUserCanLeaveGroup(String serverChannelId)
        {
            try
            {
                var members = _privateGroupChannelMemberRepository.GetByServerId(serverChannelId);

                // If we are the last one to leave the group, lets let the server just automatically clean things up.
                // Otherwise, only allow leaving while another group admin remains
                if (members.Any(n => n.UserId != _securityContext.UserId))
                {
                    // Only admins other than the current user count. If the user is the group's
                    // only admin, this returns false even though the user is an admin.
                    return members.Any(n => n.IsAdmin && n.UserId != _securityContext.UserId);
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return true;
            }
        }

        /// <summary>
        /// Pairs a user id with the admin flag. It carries members from server responses and
        /// listings to InitializeGroup, which stores them through AddMember.
        /// </summary>
        private class PrivateGroupMemberArgument
        {
            public PrivateGroupMemberArgument(String userId, bool isAdmin)
            {
                UserId = userId;
                IsAdmin = isAdmin;
            }

            public String UserId { get; set; }

            public bool IsAdmin { get; set; }
        }
    }
}

/*
 * Keeps the device's copy of patient group channels in step with the server. It reacts to group
 * events on the event bus, and it creates, reopens, leaves and closes groups through the API. It
 * also pulls group lists, details and members from the server. Start subscribes one overloaded
 * Handler per event type and Stop removes them; most handlers update the channel or member
 * repositories, post a bot message into the group and publish a change event. A channel is created
 * locally, then established (server ids and key set), then initialized (members stored, unsent
 * messages sent), and establishment, initialization passes and bulk fetches take one static
 * semaphore, waiting up to 30 seconds for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sentry;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Lanveria.Mobile.Mothership.Domain.Networks;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Runs as a system service. None of its handlers fire until Start has subscribed them, but the
    /// public methods do not check Started and work whenever they are called.
    /// </summary>
    public class PatientGroupChannelManager : SystemServiceBase
    {
        /// <summary>
        /// This bus delivers the group events handled here and carries the change, removal and
        /// bot-message events this class publishes.
        /// </summary>
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        /// <summary>
        /// Holds channels by local Id and by server channel id. Event handlers look channels up by
        /// the server id on the event, while the public exit and close methods use the local Id.
        /// </summary>
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private readonly ApiClient _apiClient;
        private readonly SecurityContext _securityContext;
        private readonly ChannelTextMessageRepository _channelTextMessageRepository;
        private readonly ChannelPublisherService _channelPublisherService;
        /// <summary>
        /// Stores membership and admin flags per server channel id. The permission checks at the
        /// end read only from this store, so they reflect what has been synced to this device.
        /// </summary>
        private readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly ChannelMediaMessageRepository _channelMediaMessageRepository;
        private readonly NetworkRepository _networkRepository;
        /// <summary>
        /// Supplies the token passed to Initialized and, for channels built from the group listing,
        /// to Establish as the creation token.
        /// </summary>
        private readonly TimeTokenProvider _timeTokenProvider;
        private readonly MediaService _mediaService;
        private readonly PinnedMediaManager _pinnedMediaManager;
        private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
        private readonly ChannelPinnedMediaRemovedMessageRepository _channelPinnedMediaRemovedMessageRepository;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        private readonly ChannelInteractiveMessageRepository _channelInteractiveMessageRepository;
        private readonly ChannelMessageRecipientRepository _channelMessageRecipientRepository;
        private readonly ChannelContactSharingMessageRepository _channelContactSharingMessageRepository;
        /// <summary>
        /// Read only by the one-minute pass, which does nothing while the state is Disconnected.
        /// </summary>
        private readonly InternetConnectionMonitor _internetConnectionMonitor;
        private readonly ChannelManager _channelManager;
        private readonly SharedMediaRepository _sharedMediaRepository;
        /// <summary>
        /// Used only on removal, where the channel's entry is deleted by server channel id.
        /// </summary>
        private readonly ChannelDataView _channelDataView;

        /// <summary>
        /// Only stores the injected services. No subscription or server call happens until Start or
        /// a public method runs.
        /// </summary>
        public PatientGroupChannelManager(EventBus eventBus, AppConfigRepository appConfigRepository,
            PatientGroupChannelRepository patientGroupChannelRepository,
            ApiClient apiClient,
            SecurityContext securityContext,
            ChannelTextMessageRepository channelTextMessageRepository,
            PatientGroupChannelMemberRepository PatientGroupChannelMemberRepository,
            NetworkUserManager networkUserManager, ChannelMediaMessageRepository channelMediaMessageRepository,
            NetworkRepository networkRepository, TimeTokenProvider timeTokenProvider, 
            PinnedMediaManager pinnedMediaManager, ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository,
            ChannelPinnedMediaRemovedMessageRepository channelPinnedMediaRemovedMessageRepository,
            PinnedMediaRepository pinnedMediaRepository, InternetConnectionMonitor internetConnectionMonitor, 
            ChannelPublisherService channelPublisherService, MediaService mediaService, 
            ChannelInteractiveMessageRepository channelInteractiveMessageRepository, 
            ChannelMessageRecipientRepository channelMessageRecipientRepository, 
            ChannelContactSharingMessageRepository channelContactSharingMessageRepository, 
            ChannelManager channelManager, SharedMediaRepository sharedMediaRepository, ChannelDataView channelDataView)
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
            _patientGroupChannelRepository = patientGroupChannelRepository;
            _apiClient = apiClient;
            _securityContext = securityContext;
            _channelTextMessageRepository = channelTextMessageRepository;
            _patientGroupChannelMemberRepository = PatientGroupChannelMemberRepository;
            _networkUserManager = networkUserManager;
            _channelMediaMessageRepository = channelMediaMessageRepository;
            _channelInteractiveMessageRepository = channelInteractiveMessageRepository;
            _channelContactSharingMessageRepository = channelContactSharingMessageRepository;
            _networkRepository = networkRepository;
            _timeTokenProvider = timeTokenProvider;
            _channelMessageRecipientRepository = channelMessageRecipientRepository;
            _channelManager = channelManager;
            _sharedMediaRepository = sharedMediaRepository;
            _channelDataView = channelDataView;
        }

        /// <summary>
        /// The Started guard makes a second call do nothing, so handlers are not subscribed twice
        /// and do not run twice per event. A failure is logged and leaves Started false, so a later
        /// call tries again.
        /// </summary>
        public override void Start()
        {
            try
            {
                if (Started)
                {
                    return;
                }

                // Each line binds the Handler overload whose parameter type matches the type
                // argument. These thirteen types must stay in step with the list in Stop, or a
                // handler would outlive Stop.
                _eventBus.Subscribe<PatientGroupChannelOpened>(Handler);
                _eventBus.Subscribe<PatientGroupMemberJoined>(Handler);
                _eventBus.Subscribe<PatientGroupMemberLeft>(Handler);
                _eventBus.Subscribe<PatientGroupMemberYouLeft>(Handler);
                _eventBus.Subscribe<PatientGroupRenamed>(Handler);
                _eventBus.Subscribe<PatientGroupDetailUpdated>(Handler);
                _eventBus.Subscribe<PatientGroupAdminPromoted>(Handler);
                _eventBus.Subscribe<PatientGroupAdminDemoted>(Handler);
                _eventBus.Subscribe<PatientGroupBroadcastHistoryReceived>(Handler);
                _eventBus.Subscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Subscribe<PatientGroupClosed>(Handler);
                _eventBus.Subscribe<PatientCaseFlagged>(Handler);
                _eventBus.Subscribe<PatientGroupUnknownChannel>(Handler);

                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Unsubscribes the same thirteen event types Start added, then clears Started so Start can
        /// subscribe again. It does not check whether Start ran first.
        /// </summary>
        public override void Stop()
        {
            try
            {
                _eventBus.Unsubscribe<PatientGroupChannelOpened>(Handler);
                _eventBus.Unsubscribe<PatientGroupMemberJoined>(Handler);
                _eventBus.Unsubscribe<PatientGroupMemberLeft>(Handler);
                _eventBus.Unsubscribe<PatientGroupMemberYouLeft>(Handler);
                _eventBus.Unsubscribe<PatientGroupRenamed>(Handler);
                _eventBus.Unsubscribe<PatientGroupDetailUpdated>(Handler);
                _eventBus.Unsubscribe<PatientGroupAdminPromoted>(Handler);
                _eventBus.Unsubscribe<PatientGroupAdminDemoted>(Handler);
                _eventBus.Unsubscribe<PatientGroupBroadcastHistoryReceived>(Handler);
                _eventBus.Unsubscribe<SystemSchedulerOneMinuteFired>(Handler);
                _eventBus.Unsubscribe<PatientGroupClosed>(Handler);
                _eventBus.Unsubscribe<PatientCaseFlagged>(Handler);
                _eventBus.Unsubscribe<PatientGroupUnknownChannel>(Handler);
                Started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every instance in the process, admitting one holder at
        /// a time. It is not re-entrant: code that runs while it is held must not try to take it
        /// again, or that call blocks for 30 seconds and then backs out. Wait blocks the calling
        /// thread rather than awaiting.
        /// </summary>
        private static SemaphoreSlim initializationSync = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Retry pass run every minute. Channels the repository reports as awaiting initialization
        /// are initialized one by one with the defaults, so details, members and pins are all
        /// fetched. The pass is skipped when the lock stays busy for 30 seconds or the device is
        /// disconnected; those channels are picked up on a later tick.
        /// </summary>
        private async void Handler(SystemSchedulerOneMinuteFired systemSchedulerOneMinuteFired)
        {
            var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

            try
            {
                if (!lockSecured)
                {
                    return;
                }

                if (_internetConnectionMonitor.ConnectionState == InternetConnectionStates.Disconnected)
                {
                    return;
                }

                var unestablishedGroups = _patientGroupChannelRepository.GetChannelsAwaitingInitialization();

                foreach (var unestablishedGroup in unestablishedGroups)
                {
                    LogManager.Info("Found patient group channel requiring initialization - " +
                                    unestablishedGroup.ServerChannelId);
                    // A fresh token is taken for each channel, so each channel records the token
                    // current at its own initialization.
                    var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();
                    // A false result is not acted on here. The channel is initialized again on a
                    // later tick if the repository still reports it as awaiting initialization.
                    await InitializeGroup(unestablishedGroup, currentTimeToken);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            finally
            {
                // Release only when Wait succeeded. With a maximum count of 1, releasing a lock
                // this call never took would throw SemaphoreFullException or let a second holder
                // in.
                if (lockSecured)
                {
                    initializationSync.Release();
                }
            }
        }


        /// <summary>
        /// Handles a message that arrived or was requested for a server channel not stored locally.
        /// For the seven message kinds listed, each network's group list is fetched in turn until
        /// one fetch adds the wanted channel. Any other message kind is ignored.
        /// </summary>
        private async void Handler(PatientGroupUnknownChannel evt)
        {
            if (evt.MessageType == typeof(ChannelTextMessageArrived) ||
                evt.MessageType == typeof(ChannelMediaMessageArrived) ||
                evt.MessageType == typeof(ChannelInteractiveMessageArrived) ||
                evt.MessageType == typeof(ChannelContactSharingMessageArrived) ||
                evt.MessageType == typeof(ChannelTextMessageRequest) ||
                evt.MessageType == typeof(ChannelMediaMessageRequest) ||
                evt.MessageType == typeof(ChannelContactSharingMessageRequest))
            {
                var networks = _networkRepository.GetAll();
                foreach (var network in networks)
                {
                    // True only when this network's listing contained the channel and it was newly
                    // added. False moves on to the next network, and networks after the first true
                    // are not queried.
                    if (await FetchAllGroupsFromServer(network, evt))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Replays historic membership and admin notifications through the same handlers that live
        /// events use, so the local member list catches up. Any notification of another type is
        /// skipped. The called handlers are async void and return at their first await, so a later
        /// notification can start before an earlier one has finished.
        /// </summary>
        private void Handler(PatientGroupBroadcastHistoryReceived evt)
        {
            foreach (var notification in evt.Messages)
            {
                if (notification is PatientGroupMemberJoined)
                {
                    Handler((PatientGroupMemberJoined)notification);
                }

                if (notification is PatientGroupMemberLeft)
                {
                    Handler((PatientGroupMemberLeft)notification);
                }

                if (notification is PatientGroupMemberYouLeft)
                {
                    Handler((PatientGroupMemberYouLeft)notification);
                }

                if (notification is PatientGroupAdminPromoted)
                {
                    Handler((PatientGroupAdminPromoted)notification);
                }

                if (notification is PatientGroupAdminDemoted)
                {
                    Handler((PatientGroupAdminDemoted)notification);
                }
            }
        }

        
        
        
        
        /// <summary>
        /// Makes sure the member record exists and ends as non-admin, announcing only a real
        /// demotion. A missing member is first added with the event's IsAdmin flag and then
        /// demoted. An existing member who is already not an admin produces no bot message or
        /// change event, so replayed history does not repeat the announcement.
        /// </summary>
        private async void Handler(PatientGroupAdminDemoted evt)
        {
            try
            {
                var channel = _patientGroupChannelMemberRepository.GetMember(evt.ServerChannelId, evt.UserId);
                if (channel == null)
                {
                    _patientGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);
                }

                if (channel == null || channel.IsAdmin == true)
                {
                    _patientGroupChannelMemberRepository.DemoteMember(evt.ServerChannelId, evt.UserId);
                    // The handle lookup may go to the server and is awaited. The repository change
                    // above is already stored by the time it returns.
                    var userHandle = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId, userHandle + " is no longer a group admin");
                    _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                        PatientGroupChannelOperation.AdminDemoted));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        
        
        /// <summary>
        /// Mirror of the demotion handler. A missing member is added and then promoted, and an
        /// existing non-admin is promoted. An existing admin is left alone, with no bot message or
        /// change event; for example, replaying a promotion for a user stored with IsAdmin true
        /// does nothing.
        /// </summary>
        private async void Handler(PatientGroupAdminPromoted evt)
        {
            try
            {
                var channel = _patientGroupChannelMemberRepository.GetMember(evt.ServerChannelId, evt.UserId);
                if (channel == null)
                {
                    _patientGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);
                }

                if (channel == null || channel.IsAdmin == false)
                {
                    _patientGroupChannelMemberRepository.PromoteMember(evt.ServerChannelId, evt.UserId);
                    var userHandle = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId,
                        userHandle + " has been promoted to a group admin");
                    _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                        PatientGroupChannelOperation.AdminPromoted));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        
        
        /// <summary>
        /// Applies new case details from the event, or loads them from the server when the details
        /// carry the size-limit marker. In both cases a bot message names the updater and a
        /// GroupDetailUpdated change is published.
        /// </summary>
        private async void Handler(PatientGroupDetailUpdated evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                // When this marker text is present, the event's detail fields are not used at all.
                // FetchGroupDetails reads, decrypts and saves the full record from the server
                // instead.
                if (evt.CaseDetails.Contains("32_KB_MESSAGE_SIZE_LIMIT"))
                {
                    await FetchGroupDetails(channel);
                }
                else
                {
                    // The setters change only the in-memory channel, and the two Update calls
                    // persist those columns. If the server id is unknown, channel is null and this
                    // line throws, so the bot message and change event are skipped and the error
                    // is logged.
                    channel.SetPatientDetails(evt.CaseDetails);
                    channel.SetPatientIdentifiers(evt.PatientIdentifiers);
                    channel.SetLastUpdated(evt.UpdatedByUserId, evt.UpdateTimeStamp);
                    channel.SetHL7Data(evt.HL7Data);
                    _patientGroupChannelRepository.UpdatePatientDetailsAndIdentifiers(channel);
                    _patientGroupChannelRepository.UpdateLastUpdatedByUserIdAndTimeStamp(channel);
                }

                // Uses GetUserHandle, not the awaited server-lookup variant the membership
                // handlers call.
                var userHandle1 = _networkUserManager.GetUserHandle(evt.NetworkId, evt.UpdatedByUserId);
                SendBotMessage(evt.NetworkId, evt.ServerChannelId, userHandle1 + " updated the case details");
                _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                    PatientGroupChannelOperation.GroupDetailUpdated));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        
        
        
        /// <summary>
        /// Stores the new patient name and who changed it, then announces the rename in the group.
        /// There is no null check: an unknown server channel id throws, and the error is logged
        /// without a bot message or change event.
        /// </summary>
        private void Handler(PatientGroupRenamed evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                channel.SetPatientName(evt.PatientName);
                channel.SetLastUpdated(evt.UpdatedByUserId, evt.UpdateTimeStamp);
                _patientGroupChannelRepository.UpdatePatientName(channel);
                _patientGroupChannelRepository.UpdateLastUpdatedByUserIdAndTimeStamp(channel);
                var userHandle1 = _networkUserManager.GetUserHandle(evt.NetworkId, evt.UpdatedByUserId);
                SendBotMessage(evt.NetworkId, evt.ServerChannelId,
                    userHandle1 + " renamed the patient to " + evt.PatientName);
                _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                    PatientGroupChannelOperation.Renamed));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        
        
        
        /// <summary>
        /// The local user is no longer in the group, so the channel and everything stored for it
        /// are deleted. An unknown server channel id is ignored, and failures are also reported to
        /// Sentry.
        /// </summary>
        private void Handler(PatientGroupMemberYouLeft evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                if (channel != null)
                {
                    RemovePatientGroup(channel, PatientGroupRemoved.Reasons.RemovedFromGroup);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                SentrySdk.CaptureException(e);
            }
        }

        /// <summary>
        /// A close for an unknown channel does nothing. RemovePatientGroup deletes the stored
        /// channel first, so the fetch that follows treats the id as new and adds the group again
        /// if the server listing still has it. Failures are logged and reported to Sentry.
        /// </summary>
        private async void Handler(PatientGroupClosed evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                if (channel != null)
                {
                    RemovePatientGroup(channel, PatientGroupRemoved.Reasons.GroupClosed, evt.EffectedByUserId);
                    // a phone that was off takes a reopening's join (user channel) before the older close (broadcast channel): the case comes back if the server lists it open again
                    await FetchAllGroupsFromServer(_networkRepository.Get(evt.NetworkId), new PatientGroupUnknownChannel { ServerChannelId = evt.ServerChannelId });
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                SentrySdk.CaptureException(e);
            }
        }


        /// <summary>
        /// Unlike the join handler, this does not check whether the member was stored. The bot
        /// message and MemberLeft change are sent for every leave event received.
        /// </summary>
        private async void Handler(PatientGroupMemberLeft evt)
        {
            try
            {
                _patientGroupChannelMemberRepository.RemoveMember(evt.ServerChannelId, evt.UserId);
                var userHandle1 = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);
                SendBotMessage(evt.NetworkId, evt.ServerChannelId, userHandle1 + " has left the group");
                _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                    PatientGroupChannelOperation.MemberLeft));
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Stores the member for any known or unknown channel, but announces and publishes only for
        /// a channel already EstablishedAndInitialized. Members of a channel still being set up are
        /// recorded quietly and appear in the list posted at initialization. For example, handle h1
        /// joining as admin gives "h1 has joined the group as an admin".
        /// </summary>
        private async void Handler(PatientGroupMemberJoined evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                // Must be read before AddMember; read afterwards, every member would look existing
                // and no join would be announced.
                var memberExists = _patientGroupChannelMemberRepository.MemberExists(evt.ServerChannelId, evt.UserId);
                _patientGroupChannelMemberRepository.AddMember(evt.ServerChannelId, evt.UserId, evt.IsAdmin);
                if (channel?.State == PatientGroupChannel.PatientGroupChannelState.EstablishedAndInitialized)
                {
                    var userHandle1 = await _networkUserManager.GetUserHandleWithServerLookup(evt.NetworkId, evt.UserId);

                    // A member already stored, for example from replayed history, gets no second
                    // join message, though the change event below is still published.
                    if (!memberExists)
                    {
                        SendBotMessage(evt.NetworkId, evt.ServerChannelId,
                            userHandle1 + " has joined the group " + (evt.IsAdmin ? "as an admin" : ""));
                    }

                    _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                        PatientGroupChannelOperation.MemberJoined));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Forwards to ChannelEstablishedOnServer, which holds the logic and its error handling.
        /// </summary>
        private void Handler(PatientGroupChannelOpened eventNotification)
        {
            ChannelEstablishedOnServer(eventNotification);
        }

        /// <summary>
        /// Parses the flag name into PatientCasePriorityFlags and persists it. Enum.Parse here is
        /// case-sensitive, and a name that is not an enum member throws and is only logged. Only
        /// the exact string "High" gives the high-priority message; every other parsed value is
        /// announced as normal priority.
        /// </summary>
        private void Handler(PatientCaseFlagged evt)
        {
            try
            {
                var channel = _patientGroupChannelRepository.GetByServerId(evt.ServerChannelId);
                channel.Flag = (PatientCasePriorityFlags)Enum.Parse(typeof(PatientCasePriorityFlags), evt.PriorityFlag);
                _patientGroupChannelRepository.UpdateFlag(channel);
                if (evt.PriorityFlag == PatientCasePriorityFlags.High.ToString())
                {
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId,
                        "This case has been flagged as high priority by " +
                        _networkUserManager.GetUserHandle(evt.NetworkId, evt.UserId));
                }
                else
                {
                    SendBotMessage(evt.NetworkId, evt.ServerChannelId,
                        "This case has been changed to normal priority by " +
                        _networkUserManager.GetUserHandle(evt.NetworkId, evt.UserId));
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        /// Deletes a group and everything stored for it, then notifies the rest of the app. The
        /// PatientGroupRemoved event is built first, while the channel's name and ids are at hand,
        /// and is published last, after every store is cleared. A failure midway is logged and
        /// leaves the later steps undone, including the removal event.
        /// </summary>
        private void RemovePatientGroup(PatientGroupChannel channel, PatientGroupRemoved.Reasons reason,
            string effectedByUserId = null)
        {
            try
            {
                var evt = new PatientGroupRemoved
                {
                    PatientName = channel.PatientName,
                    NetworkId = channel.NetworkId,
                    Reason = reason,
                    ChannelId = channel.Id,
                    ServerChannelId = channel.ServerChannelId,
                    EffectedByUserId = effectedByUserId
                };

                // The channel and message stores are keyed by local Id. The member store,
                // recipient store and data view are keyed by server channel id, so they are
                // skipped for a channel that never received one.
                _patientGroupChannelRepository.RemoveChannel(channel.Id);

                if (channel.ServerChannelId != null)
                {
                    _patientGroupChannelMemberRepository.RemoveChannel(channel.ServerChannelId);
                }


                _channelTextMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelInteractiveMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelContactSharingMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaMessageRepository.RemoveMessagesForChannel(channel.Id);
                _channelPinnedMediaRemovedMessageRepository.RemoveMessagesForChannel(channel.Id);
                _pinnedMediaRepository.RemoveMessagesForChannel(channel.Id);

                if (channel.ServerChannelId != null)
                {
                    _channelMessageRecipientRepository.RemoveRecordsForChannel(channel.ServerChannelId);
                    _channelDataView.DeleteChannel(channel.ServerChannelId);
                }

                // The result of RecycleImagesAsync is not awaited; the method goes on to publish
                // the events without waiting for it.
                _mediaService.RecycleImagesAsync();

                // One removal is published for each of the channel's main, acknowledgement and
                // broadcast server ids. These are published even when an id is null.
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerChannelId));
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerAcknowledgementChannelId));
                _eventBus.Publish(new CommunicationChannelRemoved(channel.ServerBroadcastChannelId));

                _eventBus.Publish(evt);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        //exit group
        public async Task<bool> ExitGroupAsync(string channelId)
        {
            // Asks the server to remove the local user, then deletes the group locally. A channel
            // with no server id was never opened on the server, so it is only removed locally. A
            // refused leave returns false and keeps the local data, and any exception, such as an
            // unknown channelId, also returns false.
            try
            {
                var channel = _patientGroupChannelRepository.GetById(channelId);
                if (channel.ServerChannelId != null)
                {
                    if (await channel.RemoveMember(_apiClient,
                        "https://api.groupcare.example/api/patients.leave",
                        _securityContext.UserId, _securityContext.ApiToken) == false)
                    {
                        return false;
                    }
                }

                RemovePatientGroup(channel, PatientGroupRemoved.Reasons.RemovedFromGroup);
                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Creates a channel with a new local Id and asks the server to open it with the merged
        /// member list, saving the channel only if the server accepts. A declined open returns a
        /// false result, and an exception returns null, so callers must handle three outcomes.
        /// Server ids and the channel key are set later, when the PatientGroupChannelOpened event
        /// is handled.
        /// </summary>
        public async Task<OpenPatientGroupChannelResult> OpenPatientGroupChannel(string networkId, string patientName,
            string patientIdentifiers, string patientDetails,
            List<string> memberUserIds, List<string> adminUserIds, string hl7data)
        {
            try
            {
                var channel = new PatientGroupChannel(ShortGuid.NewGuid(), networkId, patientName,
                    patientIdentifiers,
                    patientDetails, hl7data);

                // Admins are removed from the plain member list and added back flagged as admins.
                // Example: members [a, b] and admins [b, c] give a as non-admin, and b and c as
                // admins.
                var members = memberUserIds.Except(adminUserIds).Select(userId => new PatientGroupChannelMember(userId, false)).Union(adminUserIds.Select(userId => new PatientGroupChannelMember(userId, true))).ToList();


                if (await channel.Open(members, _apiClient,
                        "https://api.groupcare.example/api/patients.open",
                        _securityContext.UserId,
                        _securityContext.ApiToken))
                {
                    // Saving under the local Id lets ChannelEstablishedOnServer find this channel
                    // by the event's MessageCorrelationId and establish it in place rather than
                    // build a second one.
                    _patientGroupChannelRepository.SaveAllFields(channel);
                    _eventBus.Publish(
                        new PatientGroupChannelCreatedLocally(channel.NetworkId, channel.Id, channel.GroupName));
                }
                else
                {
                    return new OpenPatientGroupChannelResult(false, null);
                }

                return new OpenPatientGroupChannelResult(true, channel);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }


        /// <summary>
        /// Publishes a SendBotMessage request addressed by network and server channel id; whichever
        /// subscriber handles it posts the text into the group.
        /// </summary>
        private void SendBotMessage(string networkId, string serverChannelId, string message)
        {
            _eventBus.Publish(Lanveria.Mobile.Mothership.Application.SendBotMessage.UsingServerChannelId(networkId, serverChannelId, message));
        }


        /// <summary>
        /// Same flow as ExitGroupAsync, with the close call instead of leave. A channel with no
        /// server id is only removed locally, and a refused close returns false and keeps local
        /// data. On success the group is removed with reason GroupClosed, credited to the local
        /// user; any exception, such as an unknown channelId, returns false.
        /// </summary>
        public async Task<bool> CloseGroupAsync(string channelId)
        {

            try
            {
                    var channel = _patientGroupChannelRepository.GetById(channelId);
                    if (channel.ServerChannelId != null)
                    {
                        if (await channel.Close(_apiClient,
                            "https://api.groupcare.example/api/patients.close",
                            _securityContext.UserId, _securityContext.ApiToken) == false)
                        {
                            return false;
                        }
                    }

                    RemovePatientGroup(channel, PatientGroupRemoved.Reasons.GroupClosed, _securityContext.UserId);
                    return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }


        /// <summary>
        /// Adds text to the case by storing it as shared media with the text/strings content type,
        /// pinning it, and sending a pinned-media message through ChannelManager. The shared media
        /// is saved first because the pin stores its Id. Being async void, it gives callers no
        /// result, and failures are only logged.
        /// </summary>
        public async void AppendToCaseDetails(string channelId, string textContent)
        {
            try
            {
                var sharedMedia = SharedMedia.CreateFromRemote(channelId, null, null, string.Empty, string.Empty, "text/strings", null,
                    textContent);
                _sharedMediaRepository.Save(sharedMedia);

                var pinnedMedia = new PinnedMedia(ShortGuid.NewGuid(), channelId, textContent, sharedMedia.Id);
                _pinnedMediaRepository.Save(pinnedMedia);
                _channelManager.SendPinnedMediaMessage(pinnedMedia, sharedMedia, channelId, textContent);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        /// Handles the server's confirmation that a group exists. An event for a server id already
        /// stored is ignored, so duplicates do nothing. A channel this device created is found by
        /// correlation id and updated in place; otherwise a new local channel is built from the
        /// event. The details are then overwritten from the event, the channel is established and
        /// saved, and it is initialized under the shared lock.
        /// </summary>
        private async void ChannelEstablishedOnServer(PatientGroupChannelOpened evt)
        {
            try
            {
                LogManager.Debug("PatientGroupChannel " + evt.ServerChannelId + " opened");
                if (_patientGroupChannelRepository.GetByServerId(evt.ServerChannelId) != null)
                {
                    return;
                }

                
                var channel = _patientGroupChannelRepository.GetById(evt.MessageCorrelationId);
                var isLocalChannel = true;
                if (channel == null)
                {
                    isLocalChannel = false;
                    channel = new PatientGroupChannel(ShortGuid.NewGuid(), evt.NetworkId, evt.PatientName,
                        evt.PatientIdentifiers, evt.PatientDetails, evt.HL7Data);
                }

                channel.SetPatientName(evt.PatientName);
                channel.SetPatientIdentifiers(evt.PatientIdentifiers);
                channel.SetPatientDetails(evt.PatientDetails);
                // HL7 data is replaced only when the event carries some, so a locally created
                // channel keeps its own HL7 data when the event has none.
                if (evt.HL7Data != null)
                {
                    channel.SetHL7Data(evt.HL7Data);
                }

                // Establish records the main, acknowledgement and broadcast ids and the channel
                // key. Saving happens before the lock is taken, so the channel is stored as
                // established even if initialization never runs.
                channel.Establish(evt.ServerChannelId, evt.AcknowledgementServerChannelId, evt.BroadcastChannelId,
                    evt.EncryptionKey, evt.ServerCreationTimeToken, evt.IsMuted, evt.FirstMessageTimeToken);
                _patientGroupChannelRepository.SaveAllFields(channel);
                if (evt.IsMuted)
                {
                    SendBotMessage(channel.NetworkId, channel.ServerChannelId, "This channel has been muted automatically");
                }

                // If the lock is not obtained within 30 seconds, the method returns and leaves the
                // channel established but not initialized.
                var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));

                try
                {
                    if (!lockSecured)
                    {
                        return;
                    }

                    var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();

                    // A channel created on this device already holds details and pins from the
                    // local request, so only a channel learned from the server loads them; members
                    // are fetched in both cases. Example: isLocalChannel true gives loadDetails
                    // false and loadPins false.
                    if (await InitializeGroup(channel, currentTimeToken, isLocalChannel == false, isLocalChannel == false))

                    {
                        // Published only when initialization succeeded, with the local channel Id
                        // alongside the server id.
                        _eventBus.Publish(new PatientGroupChannelChanged(evt.ServerChannelId,
                            PatientGroupChannelOperation.OpenedOnServer, channel.Id));
                    }
                }
                catch (Exception e)
                {
                    LogManager.Error(e.Message, e);
                }
                finally
                {
                    if (lockSecured)
                    {
                        initializationSync.Release();
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                SentrySdk.CaptureException(e);
            }
        }

        /// <summary>
        /// Brings an established channel to the initialized state. First come the optional detail
        /// fetch, the member list (fetched unless passed in) and optional pin population; if any of
        /// these fails, false is returned before anything is marked. Then the members are stored,
        /// the channel is marked initialized with the given token and saved, unsent text messages
        /// are sent, the establishment events are published and one bot message lists every member.
        /// </summary>
        private async Task<bool> InitializeGroup(PatientGroupChannel channel, long currentTimeToken,
            bool loadDetails = true, bool loadPins = true, List<PatientGroupMemberArgument> members = null)
        {
            try
            {
                LogManager.Debug("Initializing PatientGroupChannel " + channel.ServerChannelId);
                if (loadDetails)
                {
                    if (await FetchGroupDetails(channel) == false)
                    {
                        return false;
                    }
                }

                LogManager.Debug("Loaded details for PatientGroupChannel " + channel.ServerChannelId);

                if (members == null)
                {
                    // Null means the fetch failed. An empty list is a valid result and lets
                    // initialization continue with no members.
                    members = await FetchGroupMembersFromServer(channel);
                    if (members == null)
                    {
                        return false;
                    }
                }

                LogManager.Debug("Fetched members for PatientGroupChannel " + channel.ServerChannelId);
                if (loadPins)
                {
                    if (await _pinnedMediaManager.PopulatePinsForGroup(channel) == false)
                    {
                        return false;
                    }
                }

                // The member store is filled before the channel is marked initialized and the
                // establishment events are published, so anything reacting to those events finds
                // the members.
                foreach (var member in members)
                {
                    _patientGroupChannelMemberRepository.AddMember(channel.ServerChannelId, member.UserId,
                        member.IsAdmin);
                }


                channel.Initialized(currentTimeToken);
                _patientGroupChannelRepository.SaveAllFields(channel);
                // Runs after the channel has been saved with its server id and key, which the send
                // uses.
                SendUnsentMessages(channel);
                _eventBus.Publish(new PatientGroupChannelEstablished(channel.NetworkId, channel.Id,
                    channel.ServerChannelId,
                    channel.GroupName));
                _eventBus.Publish(new ChannelEstablished(channel.ServerChannelId));

                var memberNames = new List<string>();

                foreach (var member in members)
                {
                    var memberName =
                        await _networkUserManager.GetUserHandleWithServerLookup(channel.NetworkId,
                            member.UserId);
                    memberNames.Add(memberName);
                }

                // Example: handles h1 and h2 give "h1\r\nh2\r\nhave been added to the group". An
                // empty member list gives only "\r\nhave been added to the group".
                var notificationText = string.Join("\r\n", memberNames) + "\r\nhave been added to the group";
                SendBotMessage(channel.NetworkId, channel.ServerChannelId, notificationText);
                
                LogManager.Debug("Completed initializing PatientGroupChannel " + channel.ServerChannelId);
                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }


        /// <summary>
        /// Loads the group's current details from the server, decrypts them and saves them into the
        /// channel. It returns false on an HTTP failure, on an exception, or when the server
        /// reports the group as closed or the user as unknown. Initialization stops on false.
        /// </summary>
        private async Task<bool> FetchGroupDetails(PatientGroupChannel channel)
        {
            try
            {
                //load from server
                var requestMessage = new GetPatientGroupChannelDetailsRequestMessage();
                var serverChannelId = channel.ServerChannelId;
                requestMessage.ServerChannelId = serverChannelId;
                requestMessage.NetworkId = channel.NetworkId;
                var contents = requestMessage.EncodeMessage();
                const string url = "https://api.groupcare.example/api/sync/patient_group_by_member";
                var response = await _apiClient.PostAsyncWithRetry(new Uri(url), contents, 3, 1000, true,
                    _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var baseResponseMessage = response.Response.DecodeMessage<ResponseMessageBase>();
                    if (baseResponseMessage.HasErrors())
                    {
                        LogManager.Info("Got error on Fetch Group Details");
                        // Either of these errors removes the group locally, recorded as closed by
                        // the local user, and returns false. Any other error is not handled here
                        // and falls through to the decryption below.
                        if (baseResponseMessage.Errors.Any(n => n.Error.Contains("closed_group")))
                        {
                            LogManager.Info("Got error closed_group");
                            RemovePatientGroup(channel, PatientGroupRemoved.Reasons.GroupClosed,
                                _securityContext.UserId);
                            return false;
                        }

                        if (baseResponseMessage.Errors.Any(n => n.Error.Contains("unknown_member")))
                        {
                            LogManager.Info("Got error unknown_member");
                            RemovePatientGroup(channel, PatientGroupRemoved.Reasons.GroupClosed,
                                _securityContext.UserId);
                            return false;
                        }
                    }

                    // The payload key is decrypted with this network's own keys and turned into a
                    // serialized symmetric key for the response body. First throws if the security
                    // context has no entry for the channel's network; that ends in the catch and
                    // returns false.
                    var symmetricEncryptionKey = EncryptionKey
                                                     .FromSymmetricKey(LanveriaEncryption.Decrypt(response.Response.GetPayloadKey(),
                                                         _securityContext.Networks
                                                             .First(n => n.NetworkId == channel.NetworkId).MyKeys),
                                                         MessageVersion.One)
                                                     .Serialize()
                        ;
                    var responseMessage =
                        response.Response.DecodeEncryptedMessage<GetPatientGroupChannelDetailsResponseMessage>(
                            symmetricEncryptionKey);
                    // Fields are applied only after the body has been decoded, so a failed decode
                    // leaves the stored channel unchanged.
                    channel.SetPatientName(responseMessage.Content.GroupName);
                    channel.SetPatientIdentifiers(responseMessage.Content.PatientIdentifiers);
                    channel.SetPatientDetails(responseMessage.Content.PatientDetails);
                    channel.SetLastUpdated(responseMessage.Content.UpdateByUserId,
                        responseMessage.Content.UpdateTimeStamp);
                    channel.SetFlag(responseMessage.Content.PriorityFlag);
                    channel.SetHL7Data(responseMessage.Content.HL7Data);
                    _patientGroupChannelRepository.SaveAllFields(channel);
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
        /// Sends the text messages held as unsent for this local channel. The repository may return
        /// null, and its result is filtered again to state Unsent. Each message is sent with the
        /// channel's key and the user's private key for the channel's network, then saved.
        /// </summary>
        private void SendUnsentMessages(PatientGroupChannel channel)
        {
            var unsent = _channelTextMessageRepository.GetUnsent(channel.Id);
            if (unsent != null)
            {
                foreach (var textMessage in unsent.Where(n => n.State == ChannelMessageState.Unsent))
                {
                    var encryptionKey = _securityContext.Networks
                        .First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                    textMessage.SendUnsent(_channelPublisherService, channel.ServerChannelId, channel.EncryptionKey,
                        encryptionKey);
                    _channelTextMessageRepository.Save(textMessage);
                }
            }
        }

        /// <summary>
        /// Returns null on any failure (an HTTP error, an error body, missing content or an
        /// exception), so callers can tell a failure from an empty member list.
        /// </summary>
        private async Task<List<PatientGroupMemberArgument>> FetchGroupMembersFromServer(
            PatientGroupChannel patientGroupChannel)
        {
            try
            {
                //load from server
                var requestMessage = new GetPatientGroupChannelMembersRequestMessage();
                requestMessage.ServerChannelId = patientGroupChannel.ServerChannelId;
                var contents = requestMessage.EncodeMessage();
                const string url = "https://api.groupcare.example/api/sync/patient_group_members";
                var response = await _apiClient.PostAsyncWithRetry(new Uri(url), contents, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var responseMessage =
                        response.Response.DecodeMessage<GetPatientGroupChannelMembersResponseMessage>();
                    if (responseMessage.HasErrors() || responseMessage.Content == null)
                    {
                        return null;
                    }

                    return responseMessage.Content.Members.Select(n =>
                        new PatientGroupMemberArgument(n.UserId, n.IsAdmin)).ToList();
                }

                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
        
        
        //used for new messages coming from other clients.
        public async Task<bool> FetchAllGroupsFromServer(Network network, PatientGroupUnknownChannel evt)
        {
            // Takes the shared lock and pulls the network's full group listing, adding only groups
            // not already stored. It returns true as soon as the group named in evt has been
            // added, and groups later in the listing are left for another fetch. It returns false
            // in every other case, including a lock timeout or a failed request.
            var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));
            
            try
            {
                if (!lockSecured)
                {
                    return false;
                }

                var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();

                var requestMessage = new GetPatientGroupChannelsRequestMessage();
                requestMessage.NetworkId = network.NetworkId;
                var contents = requestMessage.EncodeMessage();
                const string url = "https://api.groupcare.example/api/sync/patient_groups_by_member";
                var response = await _apiClient.PostAsyncWithRetry(new Uri(url), contents, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    // The listing arrives as encrypted entries, opened with this network's keys
                    // from the security context.
                    var groups =
                        response.Response.DecodeArrayOfEncryptedMessages<GetPatientGroupChannelsResponseMessage>(
                            _securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);

                    foreach (var group in groups)
                    {
                        var existingChannel = _patientGroupChannelRepository.GetByServerId(group.Content.ChannelId);
                        if (existingChannel == null)
                        {
                            LogManager.Debug("Adding patient group " + group.Content.GroupName);
                            await AddGroupFetchedFromServer(group, currentTimeToken);
                            // A target group that already existed locally is skipped above, so it
                            // never makes this method return true.
                            if (group.Content.ChannelId == evt.ServerChannelId)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            finally
            {
                if (lockSecured)
                {
                    initializationSync.Release();
                }
            }

            return false;
        }


        /// <summary>
        /// Full sync of one network's groups, reporting progress through statusUpdate. Unlike the
        /// other overload, it passes every listed group to AddGroupFetchedFromServer, which updates
        /// stored channels in place. It returns true whenever the request succeeds, even if some
        /// groups fail to add, because those failures are caught inside AddGroupFetchedFromServer.
        /// </summary>
        public async Task<bool> FetchAllGroupsFromServer(Network network, Action<string> statusUpdate)
        {
            var lockSecured = initializationSync.Wait(TimeSpan.FromSeconds(30));
            try
            {
                var currentTimeToken = await _timeTokenProvider.GetCurrentTimeToken();

                var requestMessage = new GetPatientGroupChannelsRequestMessage();
                requestMessage.NetworkId = network.NetworkId;
                var contents = requestMessage.EncodeMessage();
                const string url = "https://api.groupcare.example/api/sync/patient_groups_by_member";
                statusUpdate("Fetching patient groups for " + network.NetworkName);

                var response = await _apiClient.PostAsyncWithRetry(new Uri(url), contents, 3, 1000, true, _securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    var groups =
                        response.Response.DecodeArrayOfEncryptedMessages<GetPatientGroupChannelsResponseMessage>(
                            _securityContext.Networks.First(n => n.NetworkId == network.NetworkId).MyKeys);

                    foreach (var group in groups)
                    {
                        statusUpdate("Adding patient group " + @group.Content.GroupName);
                        await AddGroupFetchedFromServer(group, currentTimeToken);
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
                {
                    initializationSync.Release();
                }
            }

            return false;
        }

        /// <summary>
        /// Creates or updates a local channel from one listing entry and initializes it with the
        /// listing's member list, without separate detail or pin requests. An existing channel
        /// keeps its local Id, and a new one gets a fresh ShortGuid. The result of InitializeGroup
        /// is not checked, so true means only that no exception occurred.
        /// </summary>
        private async Task<bool> AddGroupFetchedFromServer(GetPatientGroupChannelsResponseMessage group,
            long currentTimeToken)
        {
            try
            {
                var existingChannel = _patientGroupChannelRepository.GetByServerId(group.Content.ChannelId);
                existingChannel = existingChannel ?? new PatientGroupChannel(ShortGuid.NewGuid(), group.Content.NetworkId);
                existingChannel.SetPatientName(group.Content.GroupName);
                existingChannel.SetPatientIdentifiers(group.Content.PatientIdentifiers);
                existingChannel.SetPatientDetails(group.Content.PatientDetails);
                existingChannel.SetLastUpdated(group.Content.UpdateByUserId, group.Content.UpdateTimeStamp);
                existingChannel.SetFlag(group.Content.PriorityFlag);
                existingChannel.SetHL7Data(group.Content.HL7Data);
                
                // The channel key is built from the RSA key pair in the listing and stored in
                // serialized form. The current time token is passed as the creation token.
                existingChannel.Establish(group.Content.ChannelId, group.Content.AcknowledgementChannelId,
                    group.Content.BroadcastChannelId,
                    EncryptionKey.FromRsaKeys(group.Content.ChannelPrivateKey, group.Content.ChannelPublicKey)
                        .Serialize(),
                    currentTimeToken, group.Content.IsMuted, group.Content.FirstMessageTimestamp);
                _patientGroupChannelRepository.SaveAllFields(existingChannel);
                await InitializeGroup(existingChannel, currentTimeToken, false, false,
                    group.Content.Members.Select(n =>
                        new PatientGroupMemberArgument(n.UserId, n.IsAdmin)).ToList());

                return true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }

        /// <summary>
        /// Member id and admin flag, read from either the members endpoint or the group listing,
        /// for InitializeGroup to store.
        /// </summary>
        private class PatientGroupMemberArgument
        {
            public PatientGroupMemberArgument(string userId, bool isAdmin)
            {
                UserId = userId;
                IsAdmin = isAdmin;
            }

            public string UserId { get; set; }
            public bool IsAdmin { get; set; }
        }

        /// <summary>
        /// Refuses only when other members remain and none of them is an admin, since leaving would
        /// then leave no admin among the stored members. Examples: the local user plus a non-admin
        /// gives false, and the local user plus one admin gives true. The local user alone, no
        /// stored members, or an error all give true.
        /// </summary>
        public bool CheckIfUserCanLeaveGroup(string serverChannelId)
        {
            try
            {
                var members = _patientGroupChannelMemberRepository.GetByServerId(serverChannelId);
                if (members.Any(n => n.UserId != _securityContext.UserId))
                {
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
        /// True only when the local user is stored as an admin of this server channel. An unknown
        /// channel or any error gives false.
        /// </summary>
        public bool CheckIfUserCanCloseCase(string serverChannelId)
        {
            

            try
            {
                var isAdmin = _patientGroupChannelMemberRepository.GetByServerId(serverChannelId).Any(n => n.UserId == _securityContext.UserId && n.IsAdmin);
                return isAdmin;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }
        
        
        /// <summary>
        /// Same test as CheckIfUserCanCloseCase. An error gives false.
        /// </summary>
        public bool IsLocalUserAdmin(string serverChannelId)
        {
            

            try
            {
                return _patientGroupChannelMemberRepository.GetByServerId(serverChannelId).Any(n => n.UserId == _securityContext.UserId && n.IsAdmin);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
        }



        /// <summary>
        /// Searches the server for existing cases in a network. The body is decoded without
        /// checking the status code. Any exception, including a failed decode, returns null, so
        /// callers must handle null as well as an empty list.
        /// </summary>
        public async Task<List<ExistingPatientCaseListing>> QueryExistingPatientCases(string networkId, string query)
        {
            try
            {
                var requestMessage = new SearchExistingPatientCasesRequestMessage();
                requestMessage.NetworkId = networkId;
                requestMessage.Query = query;
                var contents = requestMessage.EncodeMessage();
                const string url = "https://api.groupcare.example/api/patients.search";
                var response = await _apiClient.PostAsyncWithRetry(new Uri(url), contents, 3, 1000, true, _securityContext.ApiToken);
                var responseMessages = response.Response.DecodeArrayOfMessages<SearchExistingPatientCasesResponseMessage>();

                return responseMessages.Select(n => new ExistingPatientCaseListing(n)).ToList();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
        
        
        /// <summary>
        /// Reopens a case known by its server channel id under a new local channel with a fresh Id
        /// and the given members, merged as in OpenPatientGroupChannel. On success the channel is
        /// saved and PatientGroupChannelCreatedLocally is published. On failure the server's Reason
        /// is returned without saving, and an exception returns null.
        /// </summary>
        public async Task<OpenPatientGroupChannelResult> ReopenExistingCase(string networkId, string serverChannelId, string patientName,
                    string patientIdentifiers, string patientDetails,
                   List<string> memberUserIds, List<string> adminUserIds, string hl7data)
        {
            try
            {
                var channel = new PatientGroupChannel(ShortGuid.NewGuid(), networkId, patientName,
                    patientIdentifiers,
                    patientDetails, hl7data);

                var members = memberUserIds.Except(adminUserIds).Select(userId => new PatientGroupChannelMember(userId, false)).Union(adminUserIds.Select(userId => new PatientGroupChannelMember(userId, true))).ToList();
                
                var reopenResult = await channel.ReOpen(serverChannelId, members, _apiClient,
                    "https://api.groupcare.example/api/patients.reopen",
                    _securityContext.UserId,
                    _securityContext.ApiToken);
               

                // Only Success counts; any other ResultType is treated as failure.
                if (reopenResult.Result == OperationResult.ResultType.Success)
                {
                    _patientGroupChannelRepository.SaveAllFields(channel);
                    _eventBus.Publish(
                        new PatientGroupChannelCreatedLocally(channel.NetworkId, channel.Id, channel.GroupName));
                }
                else
                {
                    return new OpenPatientGroupChannelResult(false, reopenResult.Reason, null);
                }

                return new OpenPatientGroupChannelResult(true, channel);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}

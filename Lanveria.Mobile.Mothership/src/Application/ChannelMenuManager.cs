/*
 * Keeps an in-memory menu of networks and their channel entries in step with the event bus, and
 * reports each difference through OnChannelsChanged. Start subscribes to network, login and
 * channel events and then calls Reload. Network and login events rebuild the whole menu from the
 * network repository and ChannelDataView, while channel events re-read one channel and merge it
 * into its entry through UpdateChannel. Every change to the menu happens under _menuLock and is
 * collected as ChannelChange records. The event is raised only after the lock is released. Stop
 * unsubscribes the same events and empties the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Keeps the menu of the user's networks and conversation channels, current with the channel events on the event bus
    /// </summary>
    public class ChannelMenuManager : SystemServiceBase
    {
        /// <summary>
        /// The repository supplies the networks and ChannelDataView the stored channels that Reload
        /// and the refresh paths read; NetworkUserManager supplies the counterparty handle used as
        /// the header of private message entries.
        /// </summary>
        private readonly EventBus _eventBus;
        private readonly NetworkRepository _networkRepository;
        private readonly ChannelDataView _channelDataView;
        private readonly NetworkUserManager _networkUserManager;

        /// <summary>
        /// Guards _networks and every entry in it: readers copy under it, and all menu changes,
        /// including the in-place changes to entries, happen inside it.
        /// </summary>
        private readonly object _menuLock = new object();
        /// <summary>
        /// Holds one model per network from the last Reload, each with its channel entries. Reload
        /// and Stop replace the list as a whole, while the refresh and remove paths change it in
        /// place.
        /// </summary>
        private List<ChannelMenuNetworkModel> _networks = new List<ChannelMenuNetworkModel>();

        public ChannelMenuManager(
            EventBus eventBus,
            NetworkRepository networkRepository,
            ChannelDataView channelDataView,
            NetworkUserManager networkUserManager)
        {
            _eventBus = eventBus;
            _networkRepository = networkRepository;
            _channelDataView = channelDataView;
            _networkUserManager = networkUserManager;
        }

        /// <summary>
        /// Receives one batch of changes per reload, refresh or handler; the only empty batch is
        /// sent when the connection state changes, so subscribers can read IsCheckingMessages
        /// again.
        /// </summary>
        public event Action<ChannelsChangedEventArgs> OnChannelsChanged;

        /// <summary>
        /// True only while the communication service is not connected and is preloading history or
        /// subscribing, as set by the state-change handler.
        /// </summary>
        public bool IsCheckingMessages { get; private set; }

        public List<ChannelMenuNetworkModel> Networks
        {
            get
            {
                lock (_menuLock)
                {
                    // ToList hands out a copy of the list, so a later Reload swap does not alter
                    // it, but the network and channel models in it are the objects the manager
                    // keeps updating.
                    return _networks.ToList();
                }
            }
        }

        /// <summary>
        /// Each of these flattens one per-network list across all networks into a new list built
        /// under the lock.
        /// </summary>
        public List<ChannelMenuChannelModel> Channels => SelectChannels(n => n.Channels);

        public List<ChannelMenuChannelModel> PrivateMessageChannels => SelectChannels(n => n.PrivateMessageChannels);

        public List<ChannelMenuChannelModel> PrivateGroupChannels => SelectChannels(n => n.PrivateGroupChannels);

        public List<ChannelMenuChannelModel> PatientGroupChannels => SelectChannels(n => n.PatientGroupChannels);

        public List<ChannelMenuChannelModel> PublicGroupChannels => SelectChannels(n => n.PublicGroupChannels);

        private List<ChannelMenuChannelModel> SelectChannels(Func<ChannelMenuNetworkModel, List<ChannelMenuChannelModel>> channels)
        {
            lock (_menuLock)
            {
                return _networks.SelectMany(channels).ToList();
            }
        }

        public override void Start()
        {
            try
            {
                // A second Start while Started is true returns at once, so the handlers are not
                // subscribed twice.
                if (Started)
                {
                    return;
                }

                // Each event type is routed to its own Handler overload; Stop unsubscribes the
                // same list, so a new subscription here needs a matching Unsubscribe there.
                _eventBus.Subscribe<AppInitializationCompleted>(Handler);
                _eventBus.Subscribe<NetworkChangeDetected>(Handler);
                _eventBus.Subscribe<NewNetworkAvailable>(Handler);
                _eventBus.Subscribe<NetworkTerminated>(Handler);
                _eventBus.Subscribe<LoginChangeDetected>(Handler);
                _eventBus.Subscribe<LoggedOut>(Handler);
                _eventBus.Subscribe<PrivateMessageChannelEstablished>(Handler);
                _eventBus.Subscribe<PrivateMessageChannelHidden>(Handler);
                _eventBus.Subscribe<PrivateMessageChannelMadeVisible>(Handler);
                _eventBus.Subscribe<PrivateGroupChannelEstablished>(Handler);
                _eventBus.Subscribe<PrivateGroupChannelChanged>(Handler);
                _eventBus.Subscribe<PatientGroupChannelEstablished>(Handler);
                _eventBus.Subscribe<PatientGroupChannelChanged>(Handler);
                _eventBus.Subscribe<PatientCaseFlagged>(Handler);
                _eventBus.Subscribe<PublicGroupChannelEstablished>(Handler);
                _eventBus.Subscribe<ChannelEstablished>(Handler);
                _eventBus.Subscribe<CommunicationChannelRemoved>(Handler);
                _eventBus.Subscribe<ChannelMuted>(Handler);
                _eventBus.Subscribe<ChannelUnmuted>(Handler);
                _eventBus.Subscribe<LocalChannelRead>(Handler);
                _eventBus.Subscribe<LocalChannelIgnored>(Handler);
                _eventBus.Subscribe<ChannelUpdate>(Handler);
                _eventBus.Subscribe<ChannelTextMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelMediaMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelContactSharingMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelInteractiveMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelPinnedMediaMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelHistoryMessagesReceived>(Handler);
                _eventBus.Subscribe<ChannelDeleteMessageReceived>(Handler);
                _eventBus.Subscribe<ChannelCommunicationServiceStateChanged>(Handler);
                _eventBus.Subscribe<UserProfileUpdated>(Handler);

                // Without this first Reload, _networks stays empty until a network or login event
                // arrives, and RefreshChannel drops every channel because its network is not in
                // the menu.
                Reload();

                // Started becomes true only after the subscriptions and the first Reload have run;
                // an exception before that is logged and leaves Started false.
                Started = true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public override void Stop()
        {
            try
            {
                _eventBus.Unsubscribe<AppInitializationCompleted>(Handler);
                _eventBus.Unsubscribe<NetworkChangeDetected>(Handler);
                _eventBus.Unsubscribe<NewNetworkAvailable>(Handler);
                _eventBus.Unsubscribe<NetworkTerminated>(Handler);
                _eventBus.Unsubscribe<LoginChangeDetected>(Handler);
                _eventBus.Unsubscribe<LoggedOut>(Handler);
                _eventBus.Unsubscribe<PrivateMessageChannelEstablished>(Handler);
                _eventBus.Unsubscribe<PrivateMessageChannelHidden>(Handler);
                _eventBus.Unsubscribe<PrivateMessageChannelMadeVisible>(Handler);
                _eventBus.Unsubscribe<PrivateGroupChannelEstablished>(Handler);
                _eventBus.Unsubscribe<PrivateGroupChannelChanged>(Handler);
                _eventBus.Unsubscribe<PatientGroupChannelEstablished>(Handler);
                _eventBus.Unsubscribe<PatientGroupChannelChanged>(Handler);
                _eventBus.Unsubscribe<PatientCaseFlagged>(Handler);
                _eventBus.Unsubscribe<PublicGroupChannelEstablished>(Handler);
                _eventBus.Unsubscribe<ChannelEstablished>(Handler);
                _eventBus.Unsubscribe<CommunicationChannelRemoved>(Handler);
                _eventBus.Unsubscribe<ChannelMuted>(Handler);
                _eventBus.Unsubscribe<ChannelUnmuted>(Handler);
                _eventBus.Unsubscribe<LocalChannelRead>(Handler);
                _eventBus.Unsubscribe<LocalChannelIgnored>(Handler);
                _eventBus.Unsubscribe<ChannelUpdate>(Handler);
                _eventBus.Unsubscribe<ChannelTextMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelMediaMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelContactSharingMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelInteractiveMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelPinnedMediaMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelHistoryMessagesReceived>(Handler);
                _eventBus.Unsubscribe<ChannelDeleteMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelCommunicationServiceStateChanged>(Handler);
                _eventBus.Unsubscribe<UserProfileUpdated>(Handler);

                // The menu is emptied without raising OnChannelsChanged, so no Remove changes are
                // reported for the dropped entries.
                lock (_menuLock)
                {
                    _networks = new List<ChannelMenuNetworkModel>();
                }

                Started = false;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// The menu entry of a channel; with reload the entry is first brought up to date from the database
        /// </summary>
        public ChannelMenuChannelModel GetChannelById(string channelId, bool reload)
        {
            try
            {
                // With reload, a channel missing from the database reaches RefreshChannel as null;
                // CreateModel's default case returns null for it and nothing changes. Any changes
                // from the refresh are raised before the lookup below runs.
                if (reload)
                {
                    RefreshChannel(_channelDataView.GetById(channelId));
                }

                lock (_menuLock)
                {
                    // The result is the live entry and not a copy; null means no entry, or an
                    // exception that was logged.
                    return FindChannel(n => n.ChannelId == channelId);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return null;
            }
        }

        #region Handlers

        /// <summary>
        /// Network and login events can change which networks and channels exist, so each of them
        /// rebuilds the whole menu.
        /// </summary>
        private void Handler(AppInitializationCompleted evt)
        {
            Reload();
        }

        private void Handler(NetworkChangeDetected evt)
        {
            Reload();
        }

        private void Handler(NewNetworkAvailable evt)
        {
            Reload();
        }

        private void Handler(NetworkTerminated evt)
        {
            Reload();
        }

        private void Handler(LoginChangeDetected evt)
        {
            Reload();
        }

        private void Handler(LoggedOut evt)
        {
            Reload();
        }

        /// <summary>
        /// Events that carry a local ChannelId re-read that one channel from the database and merge
        /// it into its entry.
        /// </summary>
        private void Handler(PrivateMessageChannelEstablished evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(PrivateMessageChannelHidden evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(PrivateMessageChannelMadeVisible evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(PrivateGroupChannelEstablished evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(PrivateGroupChannelChanged evt)
        {
            // For a group opened on the server, the event may name the local channel; that id is
            // used when present, and otherwise the channel is looked up by ServerChannelId.
            if (evt.Operation == PrivateGroupChannelOperation.OpenedOnServer &&
                evt.GetLocalChannelIdFromChannelOpenedOnServer() != null)
            {
                RefreshChannelById(evt.GetLocalChannelIdFromChannelOpenedOnServer());
            }
            else
            {
                RefreshChannelByServerId(evt.ServerChannelId);
            }
        }

        private void Handler(PatientGroupChannelEstablished evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(PatientGroupChannelChanged evt)
        {
            // Same choice as for private groups: the local id when the event gives one for an
            // opened channel, otherwise the server id.
            if (evt.Operation == PatientGroupChannelOperation.OpenedOnServer &&
                evt.GetLocalChannelIdFromChannelOpenedOnServer() != null)
            {
                RefreshChannelById(evt.GetLocalChannelIdFromChannelOpenedOnServer());
            }
            else
            {
                RefreshChannelByServerId(evt.ServerChannelId);
            }
        }

        private void Handler(PatientCaseFlagged evt)
        {
            try
            {
                // The flag is taken from the event: the patient group manager stores it in parallel
                var flag = (PatientCasePriorityFlags)Enum.Parse(typeof(PatientCasePriorityFlags), evt.PriorityFlag);
                var changes = new List<ChannelsChangedEventArgs.ChannelChange>();

                lock (_menuLock)
                {
                    var channel = FindChannel(n => n.ServerChannelId == evt.ServerChannelId);
                    // Only an entry whose flag actually differs produces changes, always as a Flag
                    // and FlagUpdate pair. A missing channel or an unchanged flag leaves the list
                    // empty, and RaiseChannelsChanged skips it. A PriorityFlag that Enum.Parse
                    // cannot read throws; the exception is logged and nothing changes.
                    if (channel != null && channel.Flag != flag)
                    {
                        channel.Flag = flag;
                        changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Flag, channel));
                        changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.FlagUpdate, channel));
                    }
                }

                RaiseChannelsChanged(changes);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(PublicGroupChannelEstablished evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        /// <summary>
        /// This event carries only the server id, so the channel is looked up by ServerChannelId.
        /// </summary>
        private void Handler(ChannelEstablished evt)
        {
            RefreshChannelByServerId(evt.ServerChannelId);
        }

        private void Handler(CommunicationChannelRemoved evt)
        {
            try
            {
                var changes = new List<ChannelsChangedEventArgs.ChannelChange>();

                lock (_menuLock)
                {
                    // The entry is removed straight from the menu, without reading the database
                    // again.
                    var channel = FindChannel(n => n.ServerChannelId == evt.ServerChannelId);
                    if (channel != null)
                    {
                        RemoveChannel(channel, changes);
                    }
                }

                RaiseChannelsChanged(changes);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(ChannelMuted evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelUnmuted evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(LocalChannelRead evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(LocalChannelIgnored evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelUpdate evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelTextMessageReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelMediaMessageReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelContactSharingMessageReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelInteractiveMessageReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelPinnedMediaMessageReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelHistoryMessagesReceived evt)
        {
            RefreshChannelById(evt.ChannelId);
        }

        private void Handler(ChannelDeleteMessageReceived evt)
        {
            // The thread's last message was deleted: the thread lists take it again
            var channel = Channels.FirstOrDefault(n => n.ServerChannelId == evt.ServerChannelId && n.LastMessageId == evt.OriginalMessageId);
            // Only the entry whose LastMessageId equals the deleted message matches; the entry
            // itself is left unchanged and only a MessageUpdate is raised. Channels takes its own
            // copy under the lock, so the search runs outside it.
            if (channel != null)
            {
                RaiseChannelsChanged(new List<ChannelsChangedEventArgs.ChannelChange> { new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.MessageUpdate, channel) });
            }
        }

        private void Handler(ChannelCommunicationServiceStateChanged evt)
        {
            try
            {
                // For example, State Connected with Activity PreloadingHistory gives false, and
                // any other state with SubscribingToPubnub gives true.
                IsCheckingMessages = evt.State != ChannelCommunicationServiceStates.Connected
                    && (evt.Activity == ChannelCommunicationServiceActivities.PreloadingHistory || evt.Activity == ChannelCommunicationServiceActivities.SubscribingToPubnub);

                // This goes around RaiseChannelsChanged on purpose, because that method drops
                // empty batches and this notice carries no channel changes.
                OnChannelsChanged?.Invoke(new ChannelsChangedEventArgs(new List<ChannelsChangedEventArgs.ChannelChange>()));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void Handler(UserProfileUpdated evt)
        {
            // The header of a private message channel is the counterparty's handle
            var channelIds = Channels
                .Where(n => n.ChannelType == typeof(PrivateMessageChannel) && n.NetworkId == evt.NetworkId && n.CounterPartyUserId == evt.UserId)
                .Select(n => n.ChannelId)
                .ToList();

            // The ids are collected from a copy first; each RefreshChannelById then builds a new
            // model, which reads the current user handle, and raises its own batch of changes.
            foreach (var channelId in channelIds)
            {
                RefreshChannelById(channelId);
            }
        }

        #endregion

        #region Menu

        /// <summary>
        /// Builds the menu again from the networks and the stored channels, reporting the differences
        /// </summary>
        private void Reload()
        {
            try
            {
                // A null result from either source counts as empty. Channel types without a menu
                // entry become null in CreateModel and are filtered out before the lock is taken.
                var networks = _networkRepository.GetAll() ?? new List<Network>();
                var channels = (_channelDataView.GetAllChannels() ?? new List<Channel>())
                    .Select(CreateModel)
                    .Where(n => n != null)
                    .ToList();

                var changes = new List<ChannelsChangedEventArgs.ChannelChange>();

                lock (_menuLock)
                {
                    // The network models are built fresh and empty; entries are moved or added
                    // into them below.
                    var newNetworks = networks.Select(network =>
                        new ChannelMenuNetworkModel(network.NetworkName, network.NetworkId)).ToList();

                    // An entry whose channel is gone, or whose network is gone, gets Remove
                    // changes here. It needs no explicit removal, because the old list is
                    // discarded at the end.
                    foreach (var existing in _networks.SelectMany(n => n.Channels))
                    {
                        if (channels.All(n => n.ChannelId != existing.ChannelId) ||
                            newNetworks.All(n => n.Id != existing.NetworkId))
                        {
                            AddRemoveChanges(existing, changes);
                        }
                    }

                    foreach (var channel in channels)
                    {
                        // A channel whose network is not in the repository is skipped, so it gets
                        // no entry.
                        var network = newNetworks.FirstOrDefault(n => n.Id == channel.NetworkId);
                        if (network == null)
                        {
                            continue;
                        }

                        // FindChannel still searches the old _networks here, which is why the swap
                        // comes only after this loop.
                        var existing = FindChannel(n => n.ChannelId == channel.ChannelId);
                        if (existing == null)
                        {
                            network.AddChannel(channel);
                            AddAddChanges(channel, changes);
                        }
                        else
                        {
                            UpdateChannel(existing, channel, changes);
                            // The existing entry object is moved into the new network, so
                            // subscribers that hold it keep a live reference. For example, an old
                            // menu with A and B and stored channels B and C yields Remove for A,
                            // any updates for B, and Add for C.
                            network.AddChannel(existing);
                        }
                    }

                    // Swapping the list in one assignment under the lock means readers see either
                    // the whole old menu or the whole new one.
                    _networks = newNetworks;
                }

                // The changes are raised after the lock is released, so subscribers run without
                // the lock held.
                RaiseChannelsChanged(changes);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void RefreshChannelById(string channelId)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);
                // A channel not in the database is only logged at debug level, and its entry, if
                // any, is left as it was.
                if (channel == null)
                {
                    LogManager.Debug($"Channel {channelId} not found for the channel menu");
                    return;
                }

                RefreshChannel(channel);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        private void RefreshChannelByServerId(string serverChannelId)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(serverChannelId);
                if (channel == null)
                {
                    LogManager.Debug($"Server channel {serverChannelId} not found for the channel menu");
                    return;
                }

                RefreshChannel(channel);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds the channel to the menu or brings its entry up to date, reporting what changed
        /// </summary>
        private void RefreshChannel(Channel channel)
        {
            // This method does not catch exceptions itself; its callers wrap it in try/catch and
            // log.
            var model = CreateModel(channel);
            if (model == null)
            {
                return;
            }

            var changes = new List<ChannelsChangedEventArgs.ChannelChange>();

            lock (_menuLock)
            {
                // An entry already in the menu is updated in place, which keeps references that
                // subscribers hold valid.
                var existing = FindChannel(n => n.ChannelId == model.ChannelId);
                if (existing != null)
                {
                    UpdateChannel(existing, model, changes);
                }
                else
                {
                    var network = _networks.FirstOrDefault(n => n.Id == model.NetworkId);
                    // If the channel's network is not in the menu yet, for instance before the
                    // first Reload, the channel is dropped until the next Reload; the return
                    // releases the lock, and nothing is raised.
                    if (network == null)
                    {
                        LogManager.Debug($"Network {model.NetworkId} of channel {model.ChannelId} not in the channel menu");
                        return;
                    }

                    network.AddChannel(model);
                    AddAddChanges(model, changes);
                }
            }

            RaiseChannelsChanged(changes);
        }

        private ChannelMenuChannelModel CreateModel(Channel channel)
        {
            switch (channel)
            {
                // A private message entry takes the counterparty's handle from NetworkUserManager,
                // which is why a profile update refreshes these entries.
                case PrivateMessageChannel privateMessageChannel:
                    return new ChannelMenuChannelModel(privateMessageChannel,
                        _networkUserManager.GetUserHandle(privateMessageChannel.NetworkId, privateMessageChannel.CounterPartyUserId));
                case PrivateGroupChannel privateGroupChannel:
                    return new ChannelMenuChannelModel(privateGroupChannel);
                case PatientGroupChannel patientGroupChannel:
                    return new ChannelMenuChannelModel(patientGroupChannel);
                case PublicGroupChannel publicGroupChannel:
                    return new ChannelMenuChannelModel(publicGroupChannel);
                default:
                    // Server message channels (sync, private user) have no menu entry
                    return null;
            }
        }

        private void UpdateChannel(ChannelMenuChannelModel existing, ChannelMenuChannelModel current,
            List<ChannelsChangedEventArgs.ChannelChange> changes)
        {
            var updated = false;

            // A known ServerChannelId is replaced only by a non-null one, so re-reading a channel
            // that has no server id yet never clears it.
            if (current.ServerChannelId != null && existing.ServerChannelId != current.ServerChannelId)
            {
                existing.ServerChannelId = current.ServerChannelId;
                updated = true;
            }

            // The time tokens are copied every time and never count as a change.
            existing.ServerCreationTimeToken = current.ServerCreationTimeToken;
            existing.LocalCreationTimeToken = current.LocalCreationTimeToken;

            if (existing.ChannelHeader != current.ChannelHeader)
            {
                existing.ChannelHeader = current.ChannelHeader;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.HeaderUpdate, existing));
                updated = true;
            }

            // Update is added once when either the server id or the header changed. For example, a
            // new header together with an unread count going from 2 to 3 yields HeaderUpdate,
            // Update and ReadStatusUpdated, in that order.
            if (updated)
            {
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Update, existing));
            }

            // A flag change always yields a Flag and FlagUpdate pair, the same as in the
            // PatientCaseFlagged handler.
            if (existing.Flag != current.Flag)
            {
                existing.Flag = current.Flag;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Flag, existing));
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.FlagUpdate, existing));
            }

            // A change in either the id or the type of the last message yields one MessageUpdate.
            if (existing.LastMessageId != current.LastMessageId || existing.LastMessageType != current.LastMessageType)
            {
                existing.LastMessageId = current.LastMessageId;
                existing.LastMessageType = current.LastMessageType;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.MessageUpdate, existing));
            }

            if (existing.HasUnreadMessages != current.HasUnreadMessages || existing.UnReadMessageCount != current.UnReadMessageCount)
            {
                existing.HasUnreadMessages = current.HasUnreadMessages;
                existing.UnReadMessageCount = current.UnReadMessageCount;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.ReadStatusUpdated, existing));
            }

            if (existing.IsMuted != current.IsMuted)
            {
                existing.IsMuted = current.IsMuted;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.MuteStatusUpdated, existing));
            }

            // An entry that becomes visible again is reported as Add, not through AddAddChanges,
            // so a patient group gets no Create in this case.
            if (existing.IsHidden != current.IsHidden)
            {
                existing.IsHidden = current.IsHidden;
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(
                    existing.IsHidden ? ChannelsChangedEventArgs.ChannelChangeOperation.Hidden : ChannelsChangedEventArgs.ChannelChangeOperation.Add,
                    existing));
            }
        }

        private void RemoveChannel(ChannelMenuChannelModel channel, List<ChannelsChangedEventArgs.ChannelChange> changes)
        {
            foreach (var network in _networks)
            {
                // The entry is taken out of every network's list, not only the list of its own
                // network.
                network.Channels.Remove(channel);
            }

            AddRemoveChanges(channel, changes);
        }

        /// <summary>
        /// Every new entry yields Add, and patient group entries also yield Create.
        /// </summary>
        private static void AddAddChanges(ChannelMenuChannelModel channel, List<ChannelsChangedEventArgs.ChannelChange> changes)
        {
            changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Add, channel));

            if (channel.ChannelType == typeof(PatientGroupChannel))
            {
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Create, channel));
            }
        }

        /// <summary>
        /// Every removed entry yields Remove, and patient group entries also yield Delete.
        /// </summary>
        private static void AddRemoveChanges(ChannelMenuChannelModel channel, List<ChannelsChangedEventArgs.ChannelChange> changes)
        {
            changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Remove, channel));

            if (channel.ChannelType == typeof(PatientGroupChannel))
            {
                changes.Add(new ChannelsChangedEventArgs.ChannelChange(ChannelsChangedEventArgs.ChannelChangeOperation.Delete, channel));
            }
        }

        /// <summary>
        /// Callers must hold _menuLock; the first match in network order wins.
        /// </summary>
        private ChannelMenuChannelModel FindChannel(Func<ChannelMenuChannelModel, bool> predicate)
        {
            return _networks.SelectMany(n => n.Channels).FirstOrDefault(predicate);
        }

        private void RaiseChannelsChanged(List<ChannelsChangedEventArgs.ChannelChange> changes)
        {
            // Empty batches are dropped, so subscribers hear only about real changes.
            if (changes.Count == 0)
            {
                return;
            }

            try
            {
                // An exception thrown by a subscriber is logged here and does not reach the
                // handler that caused the change.
                OnChannelsChanged?.Invoke(new ChannelsChangedEventArgs(changes));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        #endregion

        /// <summary>
        /// Wraps the list built by the handler that made the changes; the list is not copied.
        /// </summary>
        public class ChannelsChangedEventArgs
        {
            public ChannelsChangedEventArgs(List<ChannelChange> changes)
            {
                Changes = changes;
            }

            public List<ChannelChange> Changes { get; }

            /// <summary>
            /// Pairs one operation with the live menu entry it concerns.
            /// </summary>
            public class ChannelChange
            {
                public ChannelChange(ChannelChangeOperation operation, ChannelMenuChannelModel channel)
                {
                    Operation = operation;
                    Channel = channel;
                }

                public ChannelChangeOperation Operation { get; }

                public ChannelMenuChannelModel Channel { get; }
            }

            /// <summary>
            /// Add covers new entries and entries made visible again; Create and Delete come only
            /// with patient group Add and Remove; Flag and FlagUpdate are always raised together.
            /// </summary>
            public enum ChannelChangeOperation
            {
                Add,
                Create,
                Update,
                Remove,
                Delete,
                Hidden,
                HeaderUpdate,
                MessageUpdate,
                ReadStatusUpdated,
                MuteStatusUpdated,
                Flag,
                FlagUpdate
            }
        }
    }
}

/*
 * Turns channel message events from the event bus into stored messages and channel state, and also
 * provides the outgoing side: sending text, media, contact and pin messages, deleting, marking
 * read, muting, silent mode and history reload. Most incoming handlers look up the local channel
 * by server channel id and skip messages already stored. They then save through the repository for
 * that message type, update the channel's unread and last-message data, may send an
 * acknowledgement, and publish a matching Received event. Start must run first, because it creates
 * Session. SendMediaMessage and the one-minute retry handler share Session so that the same media
 * upload is not run twice at once.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    using Lanveria.Mobile.Mothership.Application.EventManagement;
    using Lanveria.Mobile.Mothership.Domain;
    using Lanveria.Mobile.Mothership.Domain.Bot;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients;
    using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
    using Lanveria.Mobile.Mothership.Domain.Channels;
    using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
    using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
    using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
    using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
    using Lanveria.Mobile.Mothership.Domain.Channels.ServerMessage;
    using Lanveria.Mobile.Mothership.Domain.Communication;
    using Lanveria.Mobile.Mothership.Domain.Config;
    using Lanveria.Mobile.Mothership.Domain.ContactSharing;
    using Lanveria.Mobile.Mothership.Domain.EventManagement;
    using Lanveria.Mobile.Mothership.Domain.Media;
    using Lanveria.Mobile.Mothership.Domain.Security;
    using Lanveria.Mobile.Mothership.Domain.Users;
    using Lanveria.Mobile.Mothership.Infrastructure;
    using Lanveria.Mobile.Mothership.Infrastructure.Communication;
    using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;
    using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
    using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

    /// <summary>
    /// Registered with the base listener under the name "ChannelManager". All incoming work is done
    /// by private overloads named Handler, and each Subscribe&lt;T&gt; call in Start picks the
    /// overload whose parameter type matches T. Besides the handlers, the class serves as the
    /// application-level API for sending and reading messages, so most public methods catch their
    /// own exceptions and return null or false instead of throwing.
    /// </summary>
    public class ChannelManager : EventStreamListener, SystemService
    {
        /// <summary>
        /// The same bus is handed to the base listener for incoming events and is used here to
        /// publish outcomes such as message received, delivered, read, channel updated and channel
        /// muted events.
        /// </summary>
        private readonly EventBus _systemEventBus;

        private readonly SyncChannelRepository _syncChannelRepository;
        private readonly PrivateUserChannelRepository _privateUserChannelRepository;
        private readonly ChannelMessageDataView _channelMessageDataView;
        private readonly ChannelTextMessageRepository _channelTextMessageRepository;
        private readonly ChannelMediaMessageRepository _channelMediaMessageRepository;
        private readonly ChannelInteractiveMessageRepository _channelInteractiveMessageRepository;
        private readonly ChannelContactSharingMessageRepository _channelContactSharingMessageRepository;
        private readonly ChannelDataView _channelDataView;
        private readonly SecurityContext _securityContext;
        private readonly PrivateMessageChannelRepository _privateMessageChannelRepository;
        private readonly PrivateGroupChannelRepository _privateGroupChannelRepository;
        private readonly SharedMediaRepository _sharedMediaRepository;
        private readonly ApiClient _apiClient;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly PublicGroupChannelRepository _publicGroupChannelRepository;
        private readonly MediaService _mediaService;
        private readonly ChannelMessageRecipientRepository _channelMessageRecipientRepository;
        private readonly NetworkUserManager _networkUserManager;
        private readonly CachedFileRepository _cachedFileRepository;
        private readonly ChannelPinnedMediaMessageRepository _channelPinnedMediaMessageRepository;
        private readonly ChannelPinnedMediaRemovedMessageRepository _channelPinnedMediaRemovedMessageRepository;
        private readonly PinnedMediaRepository _pinnedMediaRepository;
        private readonly PatientGroupChannelRepository _patientGroupChannelRepository;
        private readonly PatientGroupChannelMemberRepository _patientGroupChannelMemberRepository;
        /// <summary>
        /// Set only after every subscription in Start succeeded, so an exception part way through
        /// Start leaves it false and a later Start call runs the whole sequence again. Stop clears
        /// it first, so Start can run again after Stop even if an unsubscribe throws.
        /// </summary>
        private bool _started;

        /// <summary>
        /// Only streamListenerRepository and systemEventBus go to the base class; every other
        /// dependency is kept in a field. The order of assignments below has no effect, since the
        /// constructor only stores references and calls nothing on them.
        /// </summary>
        public ChannelManager(
            StreamListenerRepository streamListenerRepository,
            EventBus systemEventBus,
            SyncChannelRepository syncChannelRepository,
            PrivateUserChannelRepository privateUserChannelRepository,
            ChannelMessageDataView channelMessageDataView,
            ChannelTextMessageRepository channelTextMessageRepository,
            ChannelMediaMessageRepository channelMediaMessageRepository,
            ChannelDataView channelDataView,
            SecurityContext securityContext,
            PrivateMessageChannelRepository privateMessageChannelRepository,
            PrivateGroupChannelRepository privateGroupChannelRepository,
            SharedMediaRepository sharedMediaRepository,
            ApiClient apiClient,
            AppConfigRepository appConfigRepository,
            PublicGroupChannelRepository publicGroupChannelRepository,
            MediaService mediaService,
            ChannelMessageRecipientRepository channelMessageRecipientRepository,
            NetworkUserManager networkUserManager,
            CachedFileRepository cachedFileRepository,
            ChannelPinnedMediaMessageRepository channelPinnedMediaMessageRepository,
            ChannelPinnedMediaRemovedMessageRepository channelPinnedMediaRemovedMessageRepository,
            PinnedMediaRepository pinnedMediaRepository,
            PatientGroupChannelRepository patientGroupChannelRepository,
            NetworkUserRepository networkUserRepository,
            ChannelPublisherService channelPublisherService,
            ChannelHistoryService channelHistoryService,
            ChannelInteractiveMessageRepository channelInteractiveMessageRepository,
            ChannelContactSharingMessageRepository channelContactSharingMessageRepository)
            : base("ChannelManager", streamListenerRepository, systemEventBus)
        {
            // These three services are kept in fields declared further down the class, next to the
            // thumbnail and image retrieval helpers.
            this._networkUserRepository = networkUserRepository;
            this._channelPublisherService = channelPublisherService;
            this._channelHistoryService = channelHistoryService;
            _systemEventBus = systemEventBus;
            _syncChannelRepository = syncChannelRepository;
            _privateUserChannelRepository = privateUserChannelRepository;
            _channelMessageDataView = channelMessageDataView;
            _channelTextMessageRepository = channelTextMessageRepository;
            _channelMediaMessageRepository = channelMediaMessageRepository;
            _channelInteractiveMessageRepository = channelInteractiveMessageRepository;
            _channelContactSharingMessageRepository = channelContactSharingMessageRepository;
            _channelDataView = channelDataView;
            _securityContext = securityContext;
            _privateMessageChannelRepository = privateMessageChannelRepository;
            _privateGroupChannelRepository = privateGroupChannelRepository;
            _sharedMediaRepository = sharedMediaRepository;
            _apiClient = apiClient;
            _appConfigRepository = appConfigRepository;
            _publicGroupChannelRepository = publicGroupChannelRepository;
            this._mediaService = mediaService;
            _channelMessageRecipientRepository = channelMessageRecipientRepository;
            _networkUserManager = networkUserManager;
            _cachedFileRepository = cachedFileRepository;
            _channelPinnedMediaMessageRepository = channelPinnedMediaMessageRepository;
            _channelPinnedMediaRemovedMessageRepository = channelPinnedMediaRemovedMessageRepository;
            _pinnedMediaRepository = pinnedMediaRepository;
            _patientGroupChannelRepository = patientGroupChannelRepository;
        }

        /// <summary>
        /// In-memory registry of media messages whose upload is in progress, keyed by message id
        /// and guarded by one lock so the scheduler thread and a sending caller can use it
        /// together. A message counts as busy only for ten minutes after its last
        /// InitiateSendingMessage, so an entry that was never released stops blocking retries after
        /// that time.
        /// </summary>
        public class SessionState
        {
            /// <summary>
            /// Searched linearly by message id; InitiateSendingMessage reuses an existing entry, so
            /// each id has at most one entry in the list.
            /// </summary>
            List<ImageMessageSessionState> _imageSendingSessions = new List<ImageMessageSessionState>();

            private readonly object _sessionsLock = new object();

            public class ImageMessageSessionState
            {
                public DateTime Initiated { get; set; }

                public string MessageId { get; set; }
            }

            /// <summary>
            /// Adds an entry for the id, or refreshes the start time of the existing one. Calling
            /// it twice for the same id therefore does not create a second entry; it only moves the
            /// ten-minute window forward.
            /// </summary>
            public void InitiateSendingMessage(string messageId)
            {
                lock (_sessionsLock)
                {
                    var sessionState = _imageSendingSessions.FirstOrDefault(n => n.MessageId == messageId);

                    if (sessionState == null)
                    {
                        sessionState = new ImageMessageSessionState { MessageId = messageId };

                        _imageSendingSessions.Add(sessionState);
                    }

                    // Local clock time; IsImageSending compares against DateTime.Now as well, so
                    // both sides use the same clock.
                    sessionState.Initiated = DateTime.Now;
                }
            }

            /// <summary>
            /// Removes the entry for the id if there is one; releasing an id that was never
            /// initiated, or releasing it twice, does nothing.
            /// </summary>
            public void ReleaseSendingMessage(string messageId)
            {
                lock (_sessionsLock)
                {
                    _imageSendingSessions.RemoveAll(n => n.MessageId == messageId);
                }
            }

            /// <summary>
            /// True only when an entry exists and started less than ten minutes ago. Example:
            /// initiated at 12:00:00 and checked at 12:09:59 gives true, while a check at 12:10:01
            /// gives false, so the retry handler may take the message over even though the entry is
            /// still in the list.
            /// </summary>
            public bool IsImageSending(string messageId)
            {
                lock (_sessionsLock)
                {
                    var sessionState = _imageSendingSessions.FirstOrDefault(n => n.MessageId == messageId);

                    if (sessionState != null)
                    {
                        return sessionState.Initiated > DateTime.Now.AddMinutes(-10);
                    }

                    return false;
                }
            }

            /// <summary>
            /// Drops every entry at once, so every message counts as not sending until it is
            /// initiated again.
            /// </summary>
            public void ClearExistingSessions()
            {
                lock (_sessionsLock)
                {
                    _imageSendingSessions.Clear();
                }
            }
        }

        /// <summary>
        /// Null until Start runs. Because Start creates a new instance each time it passes the
        /// started guard, a Start after Stop discards any entries recorded before.
        /// </summary>
        public SessionState Session { get; private set; }

        /// <summary>
        /// Runs the base start-up, creates Session, then subscribes every handler. An exception is
        /// logged and swallowed, and _started stays false, so the caller receives no error and can
        /// call Start again.
        /// </summary>
        public void Start()
        {
            try
            {
                if (_started)
                    return;

                this.Startup();

                var startupMetric = Metrics.StartLocalRecording("ChannelManager Start");

                Session = new SessionState();

                // Each line binds the Handler overload whose parameter is the event type given, so
                // adding a new event type needs both a matching overload and a line here and in
                // Stop.
                Subscribe<ChannelTextMessageArrived>(Handler);
                Subscribe<ChannelMediaMessageArrived>(Handler);
                Subscribe<ChannelPinnedMediaMessageArrived>(Handler);
                Subscribe<ChannelPinnedMediaRemovedMessageArrived>(Handler);
                Subscribe<ChannelDeleteMessageArrived>(Handler);
                Subscribe<BotMessageSentEvent>(Handler);
                Subscribe<ChannelMessageSendFailed>(Handler);
                Subscribe<ChannelMessageSent>(Handler);
                Subscribe<ChannelMessageDelivered>(Handler);
                Subscribe<ChannelMessagesRead>(Handler);
                Subscribe<ChannelHistoryMessagesArrived>(Handler);
                // The only subscription that passes loadHistory: false to the base Subscribe;
                // every other event type uses the default of that parameter.
                Subscribe<SystemSchedulerOneMinuteFired>(Handler, loadHistory: false);
                Subscribe<RestoreMessageHistory>(Handler);
                Subscribe<ChannelInteractiveMessageArrived>(Handler);
                Subscribe<ChannelContactSharingMessageArrived>(Handler);

                startupMetric.Stop();

                _started = true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Unsubscribes the same event types that Start subscribed. Session is left as it is, so
        /// entries made before Stop remain until the next Start replaces the whole object.
        /// </summary>
        public void Stop()
        {
            try
            {
                _started = false;

                Unsubscribe<ChannelTextMessageArrived>(Handler);
                Unsubscribe<ChannelMediaMessageArrived>(Handler);
                Unsubscribe<ChannelPinnedMediaMessageArrived>(Handler);
                Unsubscribe<ChannelPinnedMediaRemovedMessageArrived>(Handler);
                Unsubscribe<ChannelDeleteMessageArrived>(Handler);
                Unsubscribe<BotMessageSentEvent>(Handler);
                Unsubscribe<ChannelMessageSendFailed>(Handler);
                Unsubscribe<ChannelMessageSent>(Handler);
                Unsubscribe<ChannelMessageDelivered>(Handler);
                Unsubscribe<ChannelMessagesRead>(Handler);
                Unsubscribe<ChannelHistoryMessagesArrived>(Handler);
                Unsubscribe<SystemSchedulerOneMinuteFired>(Handler);
                Unsubscribe<RestoreMessageHistory>(Handler);
                Unsubscribe<ChannelInteractiveMessageArrived>(Handler);
                Unsubscribe<ChannelContactSharingMessageArrived>(Handler);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Guards both the lazy build of ChannelTypeCache and every lookup and append to it, so
        /// concurrent callers cannot see a half-built list.
        /// </summary>
        private object cacheSyncRoot = new object();

        /// <summary>
        /// Null means the cache has not been built yet. After the first GetChannelTypeByServerId
        /// call it is only appended to and never cleared in this class, so an entry stays for the
        /// life of the instance.
        /// </summary>
        private List<ChannelTypeCacheItem> ChannelTypeCache = null;

        /// <summary>
        /// Pairs a server channel id with the concrete channel class that owns it.
        /// </summary>
        private class ChannelTypeCacheItem
        {
            public ChannelTypeCacheItem(string serverChannelId, Type channelType)
            {
                ServerChannelId = serverChannelId;

                ChannelType = channelType;
            }

            public string ServerChannelId { get; set; }

            public Type ChannelType { get; set; }
        }

        /// <summary>
        /// On the first call, fills the cache from the private group, private message and public
        /// group repositories. Later calls search the list by server channel id. A miss asks
        /// _channelDataView and caches the answer only when it is not null, so an unknown id
        /// queries the data view again on every call. Patient group channels are not preloaded but
        /// enter the cache this way. Any exception is logged and null is returned.
        /// </summary>
        public Type GetChannelTypeByServerId(string serverChannelId)
        {
            try
            {
                lock (cacheSyncRoot)
                {
                    if (ChannelTypeCache == null)
                    {
                        ChannelTypeCache = new List<ChannelTypeCacheItem>();

                        // Rows without a server channel id are skipped because the cache is keyed
                        // by that id and such rows could never be found.
                        ChannelTypeCache.AddRange(_privateGroupChannelRepository.GetAll().Where(n => n.ServerChannelId != null).Select(n => new ChannelTypeCacheItem(n.ServerChannelId, typeof(PrivateGroupChannel))));

                        ChannelTypeCache.AddRange(_privateMessageChannelRepository.GetAll().Where(n => n.ServerChannelId != null).Select(n => new ChannelTypeCacheItem(n.ServerChannelId, typeof(PrivateMessageChannel))));

                        ChannelTypeCache.AddRange(_publicGroupChannelRepository.GetAll().Where(n => n.ServerChannelId != null).Select(n => new ChannelTypeCacheItem(n.ServerChannelId, typeof(PublicGroupChannel))));
                    }

                    // If the same server id were loaded from more than one repository, the first
                    // one added wins, in the order private group, private message, public group.
                    var cachedChannel = ChannelTypeCache.FirstOrDefault(n => n.ServerChannelId == serverChannelId);

                    if (cachedChannel == null)
                    {
                        // Fallback for channels not in the cache, including channel types not
                        // preloaded above and channels created after the cache was built.
                        Type channelType = _channelDataView.GetChannelTypeByServerChannelId(serverChannelId);

                        if (channelType != null)
                        {
                            ChannelTypeCache.Add(new ChannelTypeCacheItem(serverChannelId, channelType));

                            return channelType;
                        }
                        else
                            return null;
                    }
                    else
                        return cachedChannel.ChannelType;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }


        /// <summary>
        /// Stores an incoming interactive message once per message id. A repeat of an id already
        /// stored does nothing at all: no ack, no event and no recipient record. For a new message
        /// it saves, updates the channel's counters and last message, may acknowledge, publishes
        /// the received event and records the sender as a recipient with delivered and read set.
        /// </summary>
        private void Handler(ChannelInteractiveMessageArrived evt)
        {
            try
            {
                var metric = Metrics.StartLocalRecording("Process interactive message");

                // If no local channel matches the server channel id, channel is null, the
                // constructor call below throws, and the catch logs the error, so the event has no
                // effect.
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelInteractiveMessageRepository.Get(evt.MessageId);
                if (message == null)
                {
                    message = new ChannelInteractiveMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, evt.Content, evt.TimeSent, evt.TimeReceived, ChannelMessageState.Received.ToString());

                    _channelInteractiveMessageRepository.Save(message);

                    ReceiveMessage(channel, message);

                    // The cast below cannot fail because AcksEnabledForChannel returns false for
                    // any channel that is not an AckChannel.
                    if (this.AcksEnabledForChannel(channel))

                    {
                        SendAcknowledgement((AckChannel)channel, message);
                    }

                    _systemEventBus.Publish(new ChannelInteractiveMessageReceived(channel.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.Content, message.TimeSent, message.State));

                    // The sender's own row is written as delivered and read. If the sender has no
                    // increment id in this network, no row is inserted.
                    CreateChannelMessageRecipientRecord(channel.NetworkId, evt.SenderUserId, message.Id, channel.ServerChannelId, true, true);

                    // Only stopped on the new-message path, so the metric is left running when the
                    // message was a duplicate or an exception occurred.
                    metric.Stop();
                }
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// Records a message produced by a bot as a received text message in the given local
        /// channel. There is no duplicate check, no server channel id and no sender id (both null),
        /// no channel counter update, no ack and no recipient record. Only the save and the
        /// received event happen.
        /// </summary>
        private void Handler(BotMessageSentEvent evt)
        {
            try
            {
                var message = new ChannelTextMessage(evt.MessageId, evt.LocalChannelId, null, null, evt.Content, evt.TimeSent, evt.TimeSent, ChannelMessageState.Received.ToString(), false, string.Empty, string.Empty, false);
                _channelTextMessageRepository.Save(message);

                _systemEventBus.Publish(new ChannelTextMessageReceived(evt.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.Content, message.TimeSent, message.State, string.Empty, string.Empty, false));

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same flow as the interactive handler, with two additions carried into the stored message
        /// and the published event: formatted content and reply target, and whether the current
        /// user is mentioned. The mention flag is worked out once, at arrival, and stored with the
        /// message.
        /// </summary>
        private void Handler(ChannelTextMessageArrived evt)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelTextMessageRepository.Get(evt.MessageId);

                if (message == null)
                {
                    message = new ChannelTextMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, evt.Content, evt.TimeSent, evt.TimeReceived, ChannelMessageState.Received.ToString(), false, evt.FormattedContent, evt.ReplyToId, MentionInMessage(evt.Content, evt.FormattedContent, channel));

                    // Saving before ReceiveMessage and the ack means that a failed save throws to
                    // the catch below, so neither the channel update, the ack nor the event
                    // happens for a message that was not stored.
                    _channelTextMessageRepository.Save(message);

                    ReceiveMessage(channel, message);

                    if (this.AcksEnabledForChannel(channel))
                    {
                        this.SendAcknowledgement((AckChannel)channel, message);
                    }

                    _systemEventBus.Publish(new ChannelTextMessageReceived(channel.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.Content, message.TimeSent, message.State, message.FormattedContent, message.ReplyToId, message.IsMentioned));

                    CreateChannelMessageRecipientRecord(channel.NetworkId, evt.SenderUserId, message.Id, channel.ServerChannelId, true, true);

                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Checks the formatted content first. The plain content is scanned only when the formatted
        /// content is empty or mentions nobody who is the current user. Example: formatted content
        /// "&lt;Uu1&gt; hi" with current user u1 returns true without loading the network's user
        /// list; with current user u2 it falls through to the plain-content check.
        /// </summary>
        private bool MentionInMessage(string content, string formattedContent, Channel channel)
        {
            var foundMention = false;
            if (!string.IsNullOrEmpty(formattedContent))
            {
                foundMention = MentionInFormattedContent(formattedContent);
            }

            if (!string.IsNullOrEmpty(content) && foundMention == false)
            {
                // foundMention is always false at this point, so the OR gives the same result as
                // the call alone.
                foundMention = foundMention | MentionInContent(content, channel.NetworkId);
            }

            return foundMention;
        }

        private bool MentionInContent(string content, string networkId)
        {
            Regex r = new Regex("([@#][\\S_-]+)");

            MatchCollection matches = r.Matches(content);

            // Loaded even when the content has no tokens, before the count check below.
            var users = _networkUserRepository.GetAll(networkId);

            if (matches.Count > 0)

            {
                foreach (Match match in matches)
                {
                    var mentionTag = match.Value;
                    // When two users have the same compact name, only the first one found is
                    // compared with the current user.
                    var user = users.FirstOrDefault(x => ("@" + x.FirstName + x.LastName).Replace(" ", "") == mentionTag);

                    if (user != null)
                    {
                        if (user.UserId == _securityContext.UserId)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Looks for tags of the form &lt;U followed by an id and &gt;; group 1 holds the id, which
        /// is compared with the current user's id. Example: "&lt;Uu1&gt; hello" yields "u1". The
        /// group is greedy, so it runs to the last '&gt;' before the next whitespace.
        /// </summary>
        private bool MentionInFormattedContent(string formattedContent)
        {
            Regex r = new Regex("<U(\\S+)>");
            MatchCollection matches = r.Matches(formattedContent);

            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    if (match.Groups[1].Value == _securityContext.UserId)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same flow as the interactive handler, storing a contact sharing message and publishing
        /// its received event.
        /// </summary>
        private void Handler(ChannelContactSharingMessageArrived evt)
        {
            try
            {
                var metric = Metrics.StartLocalRecording("Process Contact Sharing message");

                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelContactSharingMessageRepository.Get(evt.MessageId);
                if (message == null)
                {
                    message = new ChannelContactSharingMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, evt.Content, evt.TimeSent, evt.TimeReceived, ChannelMessageState.Received.ToString());

                    _channelContactSharingMessageRepository.Save(message);

                    ReceiveMessage(channel, message);

                    if (this.AcksEnabledForChannel(channel))

                    {
                        this.SendAcknowledgement((AckChannel)channel, message);
                    }

                    _systemEventBus.Publish(new ChannelContactSharingMessageReceived(channel.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.Content, message.TimeSent, message.State));

                    CreateChannelMessageRecipientRecord(channel.NetworkId, evt.SenderUserId, message.Id, channel.ServerChannelId, true, true);

                    metric.Stop();
                }
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Marks the original message deleted and persists it through SaveMessage. For a media
        /// message, the cached file is removed, keeping the thumbnail, when MediaService reports
        /// that the shared media can be recycled. The deleted event is published only when the
        /// original exists locally. DeleteMessage publishes this same event type for local
        /// deletions, so both paths end here.
        /// </summary>
        private void Handler(ChannelDeleteMessageArrived evt)
        {
            try
            {
                var message = _channelMessageDataView.Get(evt.OriginalMessageId);
                if (message == null)
                    return;
                message.MarkDeleted();
                // SaveMessage covers text, media, contact and interactive messages; for any other
                // type the deleted flag is set in memory but no repository call is made.
                SaveMessage(message);
                if (message is ChannelMediaMessage && _mediaService.CanRecycleMedia((message as ChannelMediaMessage).SharedMediaId))
                {
                    _mediaService.DeleteCachedMediaFile((message as ChannelMediaMessage).SharedMediaId, keepThumbnail: true);
                }
                _systemEventBus.Publish(new ChannelDeleteMessageReceived(evt.OriginalMessageId, evt.ServerChannelId, evt.SenderUserId, evt.TimeSent, evt.TimeReceived));

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Acks need an AckChannel. When the current user's network context gives a positive
        /// GroupDeliveryReportLimit, private groups also need a member count within that limit;
        /// other AckChannel types are not limited. A missing network context or a missing limit
        /// counts as zero. Example: with limit 50, a private group of 50 members returns true, one
        /// of 51 returns false, and a private message channel returns true whenever it is an
        /// AckChannel.
        /// </summary>
        public bool AcksEnabledForChannel(Channel channel)
        {
            var networkContext = this._securityContext.Networks.FirstOrDefault(n => n.NetworkId == channel.NetworkId);

            var limit = networkContext?.GroupDeliveryReportLimit ?? 0;

            if (limit <= 0)
                return channel is AckChannel;

            return channel is AckChannel && (channel as PrivateGroupChannel == null || channel.MemberCount <= limit);
        }

        /// <summary>
        /// Signs with the current user's private key for the channel's network and sends to the
        /// channel's acknowledgement channel, not to the message channel itself. First throws when
        /// the user has no context for that network; the catch logs it, so the ack is simply not
        /// sent and the calling handler carries on.
        /// </summary>
        private void SendAcknowledgement(AckChannel channel, ChannelMessage msg)
        {
            try
            {
                var privateKey = this._securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                msg.SendAcknowledgement(_channelPublisherService, _securityContext.UserId, channel.ServerAcknowledgementChannelId, privateKey);
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Decides whether the message becomes the channel's last message, then passes it to the
        /// channel's own ReceiveMessage with that flag and with whether it comes from someone else.
        /// It then persists the unread data, and the last-message data only when the flag is set.
        /// The type checks are independent ifs, not else-ifs, and every failure is logged without
        /// reaching the caller.
        /// </summary>
        private void ReceiveMessage(Channel channel, ChannelMessage msg)
        {
            // Stays true when the channel has no last message id or that message cannot be found,
            // so the first message in a channel always becomes its last message.
            bool shouldMarkAsLastMessage = true;

            try
            {
                var lastMessage = GetChannelMessage(channel.LastMessageId);

                if (lastMessage != null)
                {
                    // Only a strictly newer current last message blocks the change. Example: last
                    // message sent 10:05, incoming sent 10:03 (as in a history batch) gives false;
                    // an incoming message with the same time 10:05 replaces it.
                    if (lastMessage.TimeSent > msg.TimeSent)
                    {
                        shouldMarkAsLastMessage = false;
                    }
                    else
                    {
                        shouldMarkAsLastMessage = true;
                    }
                }

                if (channel is PrivateMessageChannel)
                {
                    var pmChannel = channel as PrivateMessageChannel;
                    // The third argument is true for messages from other users, so the user's own
                    // messages, for example from history, are passed with false.
                    pmChannel.ReceiveMessage(msg, shouldMarkAsLastMessage, _securityContext.UserId != msg.SenderUserId);
                    _privateMessageChannelRepository.UpdateHasUnreadMessages(pmChannel);

                    if (shouldMarkAsLastMessage)
                        _privateMessageChannelRepository.UpdateLastMessageReceived(pmChannel);

                    // Resolved through Ioc at call time; a new message in a hidden private
                    // conversation makes that conversation visible again.
                    if (!pmChannel.Visible)
                        Ioc.Get<PrivateMessageChannelManager>().UnHideChannel(pmChannel.NetworkId, pmChannel.Id);
                }

                if (channel is PrivateGroupChannel)
                {
                    var gChannel = channel as PrivateGroupChannel;
                    gChannel.ReceiveMessage(msg, shouldMarkAsLastMessage, _securityContext.UserId != msg.SenderUserId);
                    _privateGroupChannelRepository.UpdateHasUnreadMessages(gChannel);

                    if (shouldMarkAsLastMessage)
                        _privateGroupChannelRepository.UpdateLastMessageReceived(gChannel);
                }

                if (channel is PatientGroupChannel)
                {
                    var pGChannel = channel as PatientGroupChannel;
                    pGChannel.ReceiveMessage(msg, shouldMarkAsLastMessage, _securityContext.UserId != msg.SenderUserId);
                    _patientGroupChannelRepository.UpdateHasUnreadMessages(pGChannel);
                    if (shouldMarkAsLastMessage)
                        _patientGroupChannelRepository.UpdateLastMessageReceived(pGChannel);
                }

                if (channel is PublicGroupChannel)
                {
                    var publicGChannel = channel as PublicGroupChannel;
                    publicGChannel.ReceiveMessage(msg, shouldMarkAsLastMessage, _securityContext.UserId != msg.SenderUserId);
                    _publicGroupChannelRepository.UpdateHasUnreadMessages(publicGChannel);
                    if (shouldMarkAsLastMessage)
                        _publicGroupChannelRepository.UpdateLastMessageReceived(publicGChannel);
                }
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }

        }

        /// <summary>
        /// Stores an incoming media message once per message id and links it to a SharedMedia row
        /// found by content URL, so messages with the same content URL share one row. For a new
        /// row, if its URLs have expired, fresh ones are requested before saving. Because the
        /// handler is async void, the event bus call returns at the first await, and any later
        /// exception is caught by this try rather than by the caller.
        /// </summary>
        private async void Handler(ChannelMediaMessageArrived evt)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelMediaMessageRepository.Get(evt.MessageId);

                if (message == null)
                {
                    var sharedMedia = _sharedMediaRepository.GetByContentUrl(evt.ContentUrl);

                    if (sharedMedia == null)
                    {

                        sharedMedia = SharedMedia.CreateFromRemote(channel.Id, evt.ThumbUrl, evt.ContentUrl, evt.MediaEncryptionKey, evt.MediaEncryptionKeyVersion, evt.MimeType, evt.Filename, evt.Caption);

                        // Only checked for newly created SharedMedia; an existing row found by
                        // content URL is used as it is.
                        if (sharedMedia.HasExpiredUrls())
                        {
                            var thumbUri = new Uri(sharedMedia.ThumbUrl);
                            var fullUri = new Uri(sharedMedia.ContentUrl);
                            // Base URLs are the absolute URLs with the query text cut out.
                            // Example: a URL ending in "?sig=1" is sent as the same URL without
                            // "?sig=1".
                            var thumbBaseUri = thumbUri.AbsoluteUri.Replace(thumbUri.Query, "");
                            var fullBaseUri = fullUri.AbsoluteUri.Replace(fullUri.Query, "");

                            var response = await sharedMedia.RequestExpiredMediaUrls(_apiClient, "https://api.messaging.example/api/images.regenerate_url", _securityContext.ApiToken, channel.NetworkId, channel.ServerChannelId, thumbBaseUri, fullBaseUri);
                            if (response != null)
                            {
                                // The thumbnail is the GET URL containing "img-tn" and the full
                                // image is the first GET URL that does not. If either is missing,
                                // First throws, the catch logs it and no message is stored.
                                string newThumbUrl = response.Content.ImageUrls.First(n => n.HttpMethod == "get" && n.Url.Contains("img-tn")).Url;
                                string newMedUrl = response.Content.ImageUrls.First(n => n.HttpMethod == "get" && !n.Url.Contains("img-tn")).Url;
                                // Rebuilt with the same key, type, filename and caption, changing
                                // only the URLs. When the response is null, the row is saved with
                                // the original URLs.
                                sharedMedia = SharedMedia.CreateFromRemote(channel.Id, newThumbUrl, newMedUrl, evt.MediaEncryptionKey, evt.MediaEncryptionKeyVersion, evt.MimeType, evt.Filename, evt.Caption);
                            }
                        }

                        _sharedMediaRepository.Save(sharedMedia);

                        LogManager.Debug($"Create sharedmedia {sharedMedia.Id} for media message {evt.MessageId}");
                    }

                    // Passes the state as the enum, while the other incoming message constructors
                    // take its string form.
                    message = new ChannelMediaMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, evt.TimeSent, evt.TimeReceived, ChannelMessageState.Received, evt.Filename, evt.Caption, sharedMedia.Id);

                    _channelMediaMessageRepository.Save(message);

                    ReceiveMessage(channel, message);

                    if (this.AcksEnabledForChannel(channel))
                    {
                        SendAcknowledgement((AckChannel)channel, message);
                    }

                    _systemEventBus.Publish(new ChannelMediaMessageReceived(channel.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.TimeSent, message.State, sharedMedia.Id));

                    CreateChannelMessageRecipientRecord(channel.NetworkId, evt.SenderUserId, message.Id, channel.ServerChannelId, true, true);

                }
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Stores a pin message once per message id, reusing or creating its SharedMedia by content
        /// URL with the pin title used as both filename and caption. It also adds a PinnedMedia row
        /// keyed by the message id if none exists. Unlike the other incoming handlers, it sends no
        /// ack and records no recipient.
        /// </summary>
        private void Handler(ChannelPinnedMediaMessageArrived evt)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelPinnedMediaMessageRepository.Get(evt.MessageId);

                if (message == null)
                {
                    bool requestThumb = false;
                    var sharedMedia = _sharedMediaRepository.GetByContentUrl(evt.ContentUrl);
                    if (sharedMedia == null)
                    {
                        sharedMedia = SharedMedia.CreateFromRemote(channel.Id, evt.ThumbUrl, evt.ContentUrl, evt.ImageEncryptionKey, evt.ImageEncryptionKeyVersion, evt.MimeType, evt.PinTitle, evt.PinTitle);
                        _sharedMediaRepository.Save(sharedMedia);

                        LogManager.Debug($"Create sharedmedia {sharedMedia.Id} for pinnedmedia message {evt.MessageId}");

                        // Only a SharedMedia row created here triggers a thumbnail fetch; a row
                        // that already existed is assumed to have its thumbnail handled elsewhere.
                        requestThumb = true;
                    }

                    message = new ChannelPinnedMediaMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, sharedMedia.Id, evt.TimeSent, evt.TimeReceived, evt.PinTitle, ChannelMessageState.Received.ToString());

                    _channelPinnedMediaMessageRepository.Save(message);

                    //create a record in  pinnedMedia table
                    var pinnedMedia = _pinnedMediaRepository.GetByMessageId(message.Id);
                    if (pinnedMedia == null)
                    {
                        pinnedMedia = new Domain.Media.PinnedMedia(message.Id, message.ChannelId, message.PinTitle, message.SharedImageId);
                        _pinnedMediaRepository.Save(pinnedMedia);
                    }

                    if (requestThumb)
                        this.RetrieveThumbnail(sharedMedia.Id);

                    ReceiveMessage(channel, message);

                    _systemEventBus.Publish(new ChannelPinnedMediaMessageReceived(message.ChannelId, message.Id, message.SenderUserId, message.TimeSent, sharedMedia.Id, message.PinTitle));
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Stores an unpin message once per message id and deletes the PinnedMedia row of the
        /// original pin if one exists. The removal message is still stored and published when no
        /// such row is found, for example when the pin never reached this device.
        /// </summary>
        private void Handler(ChannelPinnedMediaRemovedMessageArrived evt)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                var message = _channelPinnedMediaRemovedMessageRepository.Get(evt.MessageId);

                if (message == null)
                {
                    message = new ChannelPinnedMediaRemovedMessage(evt.MessageId, channel.Id, evt.ServerChannelId, evt.SenderUserId, evt.TimeSent, evt.TimeReceived, evt.PinTitle, evt.OriginalPinnedMessageId, ChannelMessageState.Received.ToString());

                    _channelPinnedMediaRemovedMessageRepository.Save(message);

                    //delete record from pinnedmedia table
                    var pinnedMedia = _pinnedMediaRepository.GetByMessageId(message.OriginalPinnedMessageId);
                    if (pinnedMedia != null)
                    {
                        _pinnedMediaRepository.Delete(pinnedMedia);
                    }

                    ReceiveMessage(channel, message);

                    _systemEventBus.Publish(new ChannelPinnedMediaRemovedMessageReceived(message.Id, message.ServerChannelId, message.SenderUserId, message.TimeSent, message.PinTitle, message.ChannelId, message.OriginalPinnedMessageId));

                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Stores a batch of history messages for one channel. Each item is checked against all
        /// stored types by id and skipped if already present. Own messages get state Sent and all
        /// others Received. Each item has its own try, so one failure only loses that item. One
        /// batch event carries all receipts; acks and recipient records follow it, only for created
        /// messages.
        /// </summary>
        private void Handler(ChannelHistoryMessagesArrived evt)
        {
            try
            {
                var channel = _channelDataView.GetByServerChannelId(evt.ServerChannelId);

                List<ChannelMessage> currentMessages = new List<ChannelMessage>();

                var receipts = new List<ChannelMessageReceived>();

                // Only items deriving from ChannelMessageArrivedEvent are looked at. Of those,
                // only text, media, interactive, contact sharing and delete items are handled; any
                // other type with a new id passes through the if chain with no effect.
                var textMessageEvents = evt.Messages.OfType<ChannelMessageArrivedEvent>();

                foreach (var textMessageEvent in textMessageEvents)
                {
                    var existingMessage = _channelMessageDataView.Get(textMessageEvent.MessageId);
                    if (existingMessage == null)
                    {
                        try
                        {
                            if (textMessageEvent is ChannelTextMessageArrived)
                            {
                                var msg = (ChannelTextMessageArrived)textMessageEvent;
                                existingMessage = new ChannelTextMessage(msg.MessageId, channel.Id, msg.ServerChannelId, msg.SenderUserId, msg.Content, msg.TimeSent, msg.TimeReceived, msg.SenderUserId == _securityContext.UserId ? ChannelMessageState.Sent.ToString() : ChannelMessageState.Received.ToString(), false, msg.FormattedContent, msg.ReplyToId, MentionInMessage(msg.Content, msg.FormattedContent, channel));

                                var message = (ChannelTextMessage)existingMessage;

                                _channelTextMessageRepository.Save(message);

                                this.ReceiveMessage(channel, message);

                                receipts.Add(new ChannelTextMessageReceived(channel.NetworkId, message.ChannelId, existingMessage.Id, existingMessage.SenderUserId, message.Content, message.TimeSent, message.State, message.FormattedContent, message.ReplyToId, message.IsMentioned));

                                currentMessages.Add(existingMessage);
                            }
                            else if (textMessageEvent is ChannelMediaMessageArrived)
                            {
                                var msg = (ChannelMediaMessageArrived)textMessageEvent;

                                // Reuses a SharedMedia row with the same content URL. Unlike the
                                // live media handler, expired URLs are not refreshed here.
                                var sharedMedia = _sharedMediaRepository.GetByContentUrl(msg.ContentUrl);

                                if (sharedMedia == null)
                                {
                                    sharedMedia = SharedMedia.CreateFromRemote(channel.Id, msg.ThumbUrl, msg.ContentUrl, msg.MediaEncryptionKey, msg.MediaEncryptionKeyVersion, msg.MimeType, msg.Filename, msg.Caption);

                                    _sharedMediaRepository.Save(sharedMedia);

                                    LogManager.Debug($"Create sharedmedia {sharedMedia.Id} for media message {textMessageEvent.MessageId}");
                                }

                                var message = new ChannelMediaMessage(msg.MessageId, channel.Id, evt.ServerChannelId, msg.SenderUserId, msg.TimeSent, msg.TimeReceived, msg.SenderUserId == _securityContext.UserId ? ChannelMessageState.Sent : ChannelMessageState.Received, msg.Filename, msg.Caption, sharedMedia.Id);

                                _channelMediaMessageRepository.Save(message);

                                this.ReceiveMessage(channel, message);

                                receipts.Add(new ChannelMediaMessageReceived(channel.NetworkId, message.ChannelId, message.Id, message.SenderUserId, message.TimeSent, message.State, message.SharedMediaId));

                                currentMessages.Add((ChannelMessage)message);

                                // Called for every media item, including those whose SharedMedia
                                // already existed.
                                RetrieveThumbnail(sharedMedia.Id);
                            }
                            else if (textMessageEvent is ChannelInteractiveMessageArrived)
                            {
                                var msg = (ChannelInteractiveMessageArrived)textMessageEvent;
                                existingMessage = new ChannelInteractiveMessage(msg.MessageId, channel.Id, msg.ServerChannelId, msg.SenderUserId, msg.Content, msg.TimeSent, msg.TimeReceived, msg.SenderUserId == _securityContext.UserId ? ChannelMessageState.Sent.ToString() : ChannelMessageState.Received.ToString());

                                var message = (ChannelInteractiveMessage)existingMessage;

                                _channelInteractiveMessageRepository.Save(message);

                                this.ReceiveMessage(channel, message);

                                receipts.Add(new ChannelInteractiveMessageReceived(channel.NetworkId, message.ChannelId, existingMessage.Id, existingMessage.SenderUserId, message.Content, message.TimeSent, message.State));

                                currentMessages.Add(existingMessage);
                            }
                            else if (textMessageEvent is ChannelContactSharingMessageArrived)
                            {
                                var msg = (ChannelContactSharingMessageArrived)textMessageEvent;
                                existingMessage = new ChannelContactSharingMessage(msg.MessageId, channel.Id, msg.ServerChannelId, msg.SenderUserId, msg.Content, msg.TimeSent, msg.TimeReceived, msg.SenderUserId == _securityContext.UserId ? ChannelMessageState.Sent.ToString() : ChannelMessageState.Received.ToString());

                                var message = (ChannelContactSharingMessage)existingMessage;

                                _channelContactSharingMessageRepository.Save(message);

                                this.ReceiveMessage(channel, message);

                                receipts.Add(new ChannelContactSharingMessageReceived(channel.NetworkId, message.ChannelId, existingMessage.Id, existingMessage.SenderUserId, message.Content, message.TimeSent, message.State));

                                currentMessages.Add(existingMessage);
                            }
                            else if (textMessageEvent is ChannelDeleteMessageArrived)
                            {
                                var arrivedEvent = (ChannelDeleteMessageArrived)textMessageEvent;
                                // Delete items look up the original message. They add a receipt
                                // when it exists but are not added to currentMessages, so no ack
                                // or recipient record is made for them.
                                existingMessage = _channelMessageDataView.Get(arrivedEvent.OriginalMessageId);
                                if (existingMessage != null)
                                {
                                    existingMessage.MarkDeleted();
                                    this.SaveMessage(existingMessage);
                                    if (existingMessage is ChannelMediaMessage && _mediaService.CanRecycleMedia((existingMessage as ChannelMediaMessage).SharedMediaId))
                                    {
                                        _mediaService.DeleteCachedMediaFile((existingMessage as ChannelMediaMessage).SharedMediaId, keepThumbnail: true);
                                    }
                                    receipts.Add(new ChannelDeleteMessageReceived(arrivedEvent.OriginalMessageId, arrivedEvent.ServerChannelId, arrivedEvent.SenderUserId, arrivedEvent.TimeSent, arrivedEvent.TimeReceived));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The label is only used in the debug log below; a delete item that
                            // fails is logged as "Unknown".
                            string type = "Unknown";
                            if (textMessageEvent is ChannelTextMessageArrived)
                            {
                                type = "ChannelTextMessageArrived";
                            }
                            else if (textMessageEvent is ChannelMediaMessageArrived)
                            {
                                type = "ChannelImageMessageArrived";
                            }
                            else if (textMessageEvent is ChannelInteractiveMessageArrived)
                            {
                                type = "ChannelInteractiveMessageArrived";
                            }
                            else if (textMessageEvent is ChannelContactSharingMessageArrived)
                            {
                                type = "ChannelContactSharingMessageArrived";
                            }
                            LogManager.Debug("History message of type " + type + "  failed to process");
                            LogManager.Error(ex.Message, ex);
                        }
                    }
                }

                // Published even when every item was skipped, in which case the receipt list is
                // empty.
                _systemEventBus.Publish(new ChannelHistoryMessagesReceived(receipts, channel.Id));

                // Acks and recipient records are sent only after the batch event, one per created
                // message in arrival order.
                foreach (var message in currentMessages)
                {
                    if (this.AcksEnabledForChannel(channel))
                    {
                        SendAcknowledgement((AckChannel)channel, message);
                    }

                    CreateChannelMessageRecipientRecord(channel.NetworkId, message.SenderUserId, message.Id, channel.ServerChannelId, true, true);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Records that another user received a message. The current user's own delivery events are
        /// ignored. For ack and group channels, the delivering user's recipient row is created if
        /// missing and marked delivered, and the message itself counts as delivered only when every
        /// recipient row is delivered. Example: three rows with two delivered leave the message as
        /// it is; the third delivery publishes GroupChannelMessageDelivered and marks the message
        /// delivered. Channels of other types mark the message delivered at once.
        /// </summary>
        private void Handler(ChannelMessageDelivered evt)
        {
            try
            {
                var message = _channelMessageDataView.Get(evt.MessageId);
                if (message == null)
                    return;

                if (evt.UserId == _securityContext.UserId)
                    return;
                var channel = _channelDataView.GetByServerChannelId(message.ServerChannelId);

                var allDelivered = true;

                if (channel is AckChannel || channel is GroupChannel)
                {
                    // A row created here starts undelivered and unread and is then delivered
                    // below; it is null when the user has no increment id, in which case only the
                    // all-delivered check runs.
                    var messageRecipient = _channelMessageRecipientRepository.GetUsingUserId(message.Id, evt.UserId) ?? CreateChannelMessageRecipientRecord(channel.NetworkId, evt.UserId, message.Id, channel.ServerChannelId, delivered: false, read: false);

                    if (messageRecipient != null)
                    {
                        messageRecipient.Deliver(evt.TimeDelivered);
                        _channelMessageRecipientRepository.Update(messageRecipient);
                    }

                    if (_channelMessageRecipientRepository.IsAllDelivered(message.Id))
                    {
                        _systemEventBus.Publish(new GroupChannelMessageDelivered(message.Id));
                    }
                    else
                    {
                        allDelivered = false;
                    }
                }

                if (allDelivered)
                {
                    message.Deliver();
                    this.SaveMessage(message);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Maps the user id to the network's integer increment id and inserts a recipient row keyed
        /// by message id and that number, stamped with local time. Returns null without inserting
        /// when the user has no increment id. Callers pass the sender for incoming messages and the
        /// delivering or reading user in the receipt handlers, despite the parameter name.
        /// </summary>
        private ChannelMessageRecipient CreateChannelMessageRecipientRecord(string networkId, string senderUserId, string messageId, string serverChannelId, bool delivered = false, bool read = false)
        {
            var incrementNumber = _networkUserRepository.GetIncrementIdForUser(networkId, senderUserId);

            ChannelMessageRecipient result = null;

            if (incrementNumber != null)
            {
                result = new ChannelMessageRecipient(messageId, incrementNumber.Value, delivered, read, DateTime.Now, serverChannelId);
                _channelMessageRecipientRepository.Insert(result);
            }

            return result;
        }

        /// <summary>
        /// Handles read receipts one message id at a time; unknown ids are skipped. In ack and
        /// group channels, the reader's recipient row is created if missing and marked read.
        /// GroupChannelMessageRead is published, and the message marked read, only when every row
        /// is read and the current user sent the message. When the reader is the current user, the
        /// message is marked read anyway and the channel's unread count is rebuilt.
        /// </summary>
        private void Handler(ChannelMessagesRead evt)
        {
            try
            {
                foreach (var messageId in evt.MessageIds)
                {
                    var message = _channelMessageDataView.Get(messageId);
                    if (message == null)
                        continue;
                    var channel = _channelDataView.GetByServerChannelId(message.ServerChannelId);

                    var allRead = true;

                    if (channel is AckChannel || channel is GroupChannel)
                    {
                        var messageRecipient = _channelMessageRecipientRepository.GetUsingUserId(message.Id, evt.UserId) ?? CreateChannelMessageRecipientRecord(channel.NetworkId, evt.UserId, message.Id, channel.ServerChannelId, delivered: false, read: false);

                        if (messageRecipient != null)
                        {
                            messageRecipient.Read(evt.TimeRead);
                            _channelMessageRecipientRepository.Update(messageRecipient);
                        }

                        // A fully read message sent by someone else also takes the else branch, so
                        // in these channels message-level Read comes only from the current-user
                        // block below.
                        if (_channelMessageRecipientRepository.IsAllRead(message.Id) && message.SenderUserId == _securityContext.UserId)
                        {
                            _systemEventBus.Publish(new GroupChannelMessageRead(message.Id));
                        }
                        else
                        {
                            allRead = false;
                        }
                    }

                    if (allRead)
                    {
                        message.Read();
                        this.SaveMessage(message);
                    }

                    if (evt.UserId == _securityContext.UserId)
                    {
                        try
                        {
                            // Relies on the enum ordering, with Read after the earlier states.
                            // Example: a message still in state Received is moved to Read and
                            // saved, while one already Read is left alone.
                            if (message.State < ChannelMessageState.Read)
                            {
                                message.Read();
                                this.SaveMessage(message);
                            }

                            // The count is taken from the store instead of being decremented, so a
                            // repeated read event for the same message cannot push the count too
                            // low.
                            var unreadCount = _channelMessageDataView.GetUnreadMessageCountForChannel(_securityContext.UserId, channel.Id);

                            if (channel is PrivateMessageChannel)
                            {
                                var pmChannel = (PrivateMessageChannel)channel;
                                pmChannel.SetReadCount(unreadCount);
                                _privateMessageChannelRepository.UpdateHasUnreadMessages(pmChannel);
                            }

                            if (channel is PrivateGroupChannel)
                            {
                                var gChannel = (PrivateGroupChannel)channel;
                                gChannel.SetReadCount(unreadCount);
                                _privateGroupChannelRepository.UpdateHasUnreadMessages(gChannel);
                            }

                            if (channel is PatientGroupChannel)
                            {
                                var pGChannel = (PatientGroupChannel)channel;
                                pGChannel.SetReadCount(unreadCount);
                                _patientGroupChannelRepository.UpdateHasUnreadMessages(pGChannel);
                            }

                            if (channel is PublicGroupChannel)
                            {
                                var publicGChannel = (PublicGroupChannel)channel;
                                publicGChannel.SetReadCount(unreadCount);
                                // Public groups are saved whole; the other channel types update
                                // only their unread columns.
                                _publicGroupChannelRepository.Save(publicGChannel);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(ex.Message, ex);
                        }
                        // Published even when the block above failed, so listeners refresh the
                        // channel in either case.
                        _systemEventBus.Publish(new LocalChannelRead(channel.Id));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Marks a message as sent once the publisher reports success; ids with no stored message
        /// are ignored.
        /// </summary>
        private void Handler(ChannelMessageSent evt)
        {
            try
            {
                var channelMessage = _channelMessageDataView.Get(evt.MessageId);
                if (channelMessage == null)
                    return;
                channelMessage.SendSucceed();
                this.SaveMessage(channelMessage);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Routes a message to the repository for its runtime type. Pinned and pinned-removed
        /// messages match none of the checks and are not saved here. Errors are logged, not thrown,
        /// so callers carry on as if the save had worked.
        /// </summary>
        private void SaveMessage(ChannelMessage channelMessage)
        {
            try
            {
                if (channelMessage is ChannelTextMessage)
                {
                    _channelTextMessageRepository.Save((ChannelTextMessage)channelMessage);
                }

                if (channelMessage is ChannelMediaMessage)
                {
                    _channelMediaMessageRepository.Save((ChannelMediaMessage)channelMessage);
                }

                if (channelMessage is ChannelContactSharingMessage)
                {
                    _channelContactSharingMessageRepository.Save((ChannelContactSharingMessage)channelMessage);
                }

                if (channelMessage is ChannelInteractiveMessage)
                {
                    _channelInteractiveMessageRepository.Save((ChannelInteractiveMessage)channelMessage);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Marks a message as failed when the publisher reports a send failure; ids with no stored
        /// message are ignored.
        /// </summary>
        private void Handler(ChannelMessageSendFailed evt)
        {
            try
            {
                var message = _channelMessageDataView.Get(evt.MessageId);
                if (message == null)
                    return;
                message.Fail();
                this.SaveMessage(message);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates an Unsent text message with a new ShortGuid id and saves it before sending, so
        /// the row exists when the publisher reports back. It is sent only when the channel is open
        /// for communication; otherwise it stays Unsent. Delivery report rows and the channel's
        /// last message are updated in both cases. Any exception, including an unknown channel id,
        /// is logged and returns null.
        /// </summary>
        public ChannelTextMessage SendTextMessage(string channelId, string content, string formattedcontent, string replyToId)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);

                // Both times are the local clock at creation, and the mention flag is false
                // because the user's own messages are not checked for mentions.
                var message = new ChannelTextMessage(ShortGuid.NewGuid(), channelId, channel.ServerChannelId, _securityContext.UserId, content, DateTime.Now, DateTime.Now, ChannelMessageState.Unsent.ToString(), false, formattedcontent, replyToId, false);

                _channelTextMessageRepository.Save(message);

                if (channel.IsOpenForCommunication)
                {
                    // First throws when the user has no context for the channel's network; the
                    // catch then returns null while the Unsent row saved above stays in the store.
                    var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                    message.Send(_channelPublisherService, channel.EncryptionKey, signaturePrivateKey);
                }

                // a state the publisher's reply stored meanwhile (sent, failed) stands
                if (_channelTextMessageRepository.Get(message.Id).State == ChannelMessageState.Unsent)
                    _channelTextMessageRepository.Save(message);

                // Only private and patient groups get rows here; other channel types get recipient
                // rows later from the delivered and read handlers.
                this.CreateDeliveryReportRecords(channel, message.Id);

                this.SentMessage(channel, message);

                return message;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Sets the channel's last message type and id for the user's own outgoing message, without
        /// the time comparison that ReceiveMessage makes, then publishes ChannelUpdate. Message
        /// types with no mapping, such as pin messages, leave the channel's last-message data
        /// unchanged but still publish the update. Errors are logged.
        /// </summary>
        private void SentMessage(Channel channel, ChannelMessage message)
        {
            var lastMessageType = LastMessageTypeEnum.Unknown;

            try
            {
                if (message is ChannelTextMessage)
                {
                    lastMessageType = LastMessageTypeEnum.Text;
                }
                if (message is ChannelMediaMessage)
                {
                    lastMessageType = LastMessageTypeEnum.Media;
                }
                if (message is ChannelContactSharingMessage)
                {
                    lastMessageType = LastMessageTypeEnum.Contact;
                }
                if (message is ChannelInteractiveMessage)
                {
                    lastMessageType = LastMessageTypeEnum.Interactive;
                }

                if (lastMessageType != LastMessageTypeEnum.Unknown)
                {
                    if (channel is PrivateMessageChannel)
                    {
                        var pmChannel = channel as PrivateMessageChannel;
                        pmChannel.LastMessageType = (int)lastMessageType;
                        pmChannel.LastMessageId = message.Id;
                        _privateMessageChannelRepository.UpdateLastMessageReceived(pmChannel);
                    }
                    if (channel is PrivateGroupChannel)
                    {
                        var gChannel = channel as PrivateGroupChannel;
                        gChannel.LastMessageType = (int)lastMessageType;
                        gChannel.LastMessageId = message.Id;
                        _privateGroupChannelRepository.UpdateLastMessageReceived(gChannel);
                    }
                    if (channel is PatientGroupChannel)
                    {
                        var pGChannel = channel as PatientGroupChannel;
                        pGChannel.LastMessageType = (int)lastMessageType;
                        pGChannel.LastMessageId = message.Id;
                        _patientGroupChannelRepository.UpdateLastMessageReceived(pGChannel);
                    }
                    if (channel is PublicGroupChannel)
                    {
                        var publicGChannel = channel as PublicGroupChannel;
                        publicGChannel.LastMessageType = (int)lastMessageType;
                        publicGChannel.LastMessageId = message.Id;
                        _publicGroupChannelRepository.UpdateLastMessageReceived(publicGChannel);
                    }
                }

                _systemEventBus.Publish(new ChannelUpdate(
                    channel.NetworkId, channel.Id));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Same steps as SendTextMessage for a contact card: save as Unsent, send only to an open
        /// channel, save again, create delivery report rows and update the channel's last message.
        /// The second save here has no stored-state check. Returns null on any exception.
        /// </summary>
        public ChannelContactSharingMessage SendContactSharingMessage(string channelId, ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent content)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);

                var message = new ChannelContactSharingMessage(ShortGuid.NewGuid(), channelId, channel.ServerChannelId, _securityContext.UserId, content, DateTime.Now, DateTime.Now, ChannelMessageState.Unsent.ToString());

                _channelContactSharingMessageRepository.Save(message);

                if (channel.IsOpenForCommunication)
                {
                    var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                    message.Send(_channelPublisherService, channel.EncryptionKey, signaturePrivateKey);
                }

                _channelContactSharingMessageRepository.Save(message);

                this.CreateDeliveryReportRecords(channel, message.Id);

                this.SentMessage(channel, message);

                return message;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Copies a local contact into the request content type. Collections are copied only when
        /// not null, so an empty list stays an empty list and a null list leaves the target unset.
        /// Strings are copied only when not null or empty, so an empty string leaves the target at
        /// its default. There is no try here, so a null contact throws to the caller.
        /// </summary>
        public ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent InternalContacttoExternalContact(ContactSharingDetail contact)
        {
            ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent result = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent();

            if (contact.Addresses != null)
            {
                result.Addresses = new List<ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentAdr>();
                foreach (var ad in contact.Addresses)
                {
                    ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentAdr adr = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentAdr();
                    adr.Country = ad.Country;
                    adr.Locality = ad.Locality;
                    adr.PoBox = ad.PoBox;
                    adr.PostalCode = ad.PostalCode;
                    adr.Region = ad.Region;
                    adr.Street = ad.Street;
                    // Cast by underlying number, not by name, so each pair of enums must keep the
                    // same numbering. Example: a local type with value 2 becomes whatever request
                    // member has value 2.
                    adr.Type = (ChannelContactSharingMessageContentContentAddressType)ad.Type;
                    result.Addresses.Add(adr);
                }
            }

            if (contact.Emails != null)
            {
                result.Emails = new List<ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentEmail>();
                foreach (var em in contact.Emails)
                {
                    ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentEmail email = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentEmail();
                    // The source property is spelled Displayname and the target DisplayName.
                    email.DisplayName = em.Displayname;
                    email.EmailAddress = em.EmailAddress;
                    email.Preference = em.Preference;
                    email.Type = (ChannelContactSharingMessageContentContentEmailType)em.Type;
                    result.Emails.Add(email);
                }
            }

            if (!String.IsNullOrEmpty(contact.FirstName))
            {
                result.FirstName = contact.FirstName;
            }

            if (!String.IsNullOrEmpty(contact.LastName))
            {
                result.LastName = contact.LastName;
            }

            if (!String.IsNullOrEmpty(contact.MiddleName))
            {
                result.MiddleName = contact.MiddleName;
            }

            if (!String.IsNullOrEmpty(contact.NickName))
            {
                result.NickName = contact.NickName;
            }

            if (!String.IsNullOrEmpty(contact.Note))
            {
                result.Note = contact.Note;
            }

            if (!String.IsNullOrEmpty(contact.Organization))
            {
                result.Organization = contact.Organization;
            }

            if (!String.IsNullOrEmpty(contact.OrganizationalUnit))
            {
                result.OrganizationalUnit = contact.OrganizationalUnit;
            }

            if (contact.Photo != null)
            {
                result.Photo = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentPhoto();
                // Copies the image data reference, not the bytes.
                result.Photo.ImageData = contact.Photo.ImageData;
                result.Photo.Type = (ChannelContactSharingMessageContentContentImageType)contact.Photo.Type;
            }

            if (!String.IsNullOrEmpty(contact.Prefix))
            {
                result.Prefix = contact.Prefix;
            }

            if (!String.IsNullOrEmpty(contact.Role))
            {
                result.Role = contact.Role;
            }

            if (contact.Socials != null)
            {
                result.Socials = new List<ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentSocial>();
                foreach (var so in contact.Socials)
                {
                    ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentSocial soc = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentSocial();
                    soc.ImTypeName = so.ImTypeName;
                    soc.Name = so.Name;
                    soc.Type = (ChannelContactSharingMessageContentContentImType)so.Type;
                    result.Socials.Add(soc);
                }
            }

            if (!String.IsNullOrEmpty(contact.Suffix))
            {
                result.Suffix = contact.Suffix;
            }

            if (contact.Telephones != null)
            {
                result.Telephones = new List<ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentTel>();
                foreach (var te in contact.Telephones)
                {
                    ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentTel tel = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContentTel();
                    tel.Number = te.Number;
                    tel.Preference = te.Preference;
                    tel.Type = (ChannelContactSharingMessageContentContentTelephoneType)te.Type;
                    result.Telephones.Add(tel);
                }
            }

            if (!String.IsNullOrEmpty(contact.Title))
            {
                result.Title = contact.Title;
            }

            if (!String.IsNullOrEmpty(contact.URL))
            {
                result.URL = contact.URL;
            }

            if (!String.IsNullOrEmpty(contact.Version))
            {
                result.Version = contact.Version;
            }
            return result;
        }

        /// <summary>
        /// Returns false for a channel that has no server channel id yet. Otherwise builds a
        /// signed, unencrypted delete request. It is queued at high priority only when
        /// deleteforeveryone is true, but a local delete event is always published, so the delete
        /// handler above marks the local copy in both cases. True means queued and published, not
        /// confirmed by the server.
        /// </summary>
        public bool DeleteMessage(string channelId, string messageId, bool deleteforeveryone)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);
                if (channel.ServerChannelId == null)
                    return false;

                var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();

                var deleteMessage = new ChannelDeleteMessageRequest
                {
                    MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelDeleteMessageRequest)],
                    SenderId = _securityContext.UserId,
                    IsEncrypted = false,
                    Version = MessageVersion.VersionForSending,
                    Content = new ChannelDeleteMessageRequest.ChannelMessageDeletedContent
                    {
                        ChannelId = channel.ServerChannelId,
                        OriginalMessageId = messageId,
                        SenderUserId = _securityContext.UserId,
                        TimeSent = DateTime.Now
                    }
                };

                // First throws when the user has no context for the channel's network; the catch
                // turns that into false before anything is queued.
                var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                deleteMessage.Sign(signaturePrivateKey);

                if (deleteforeveryone)
                    _channelPublisherService.QueueMessageForSending(channel.ServerChannelId, deleteMessage.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.High);

                // Built from the request's content, so a local deletion goes through the same
                // handler and event as one arriving from the server.
                var arrivedEvent = new ChannelDeleteMessageArrived
                {
                    OriginalMessageId = deleteMessage.Content.OriginalMessageId,
                    SenderUserId = deleteMessage.Content.SenderUserId,
                    ServerChannelId = deleteMessage.Content.ChannelId,
                    TimeReceived = DateTime.Now,
                    TimeSent = deleteMessage.Content.TimeSent
                };

                _systemEventBus.Publish(arrivedEvent);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Creates recipient rows up front only for private and patient groups, using the sender,
        /// network and server channel id; other channel types get rows lazily from the receipt
        /// handlers.
        /// </summary>
        private void CreateDeliveryReportRecords(Channel channel, string messageId)
        {
            if (channel is PrivateGroupChannel)
            {
                _channelMessageRecipientRepository.CreateRecordsForPrivateGroupMessage(messageId, channel.ServerChannelId, _securityContext.UserId, channel.NetworkId);
            }
            if (channel is PatientGroupChannel)
            {
                _channelMessageRecipientRepository.CreateRecordsForPatientGroupMessage(messageId, channel.ServerChannelId, _securityContext.UserId, channel.NetworkId);
            }
        }

        /// <summary>
        /// Runs on the thread pool. A fresh AES key is made for each media item and serialized with
        /// the sending version, and the thumbnail and main image are both encrypted with it. The
        /// encrypted chunks go to SharedMedia.CreateLocal with the cached file repository, and the
        /// resulting row is saved. A failure is logged and the task completes with null rather than
        /// faulting.
        /// </summary>
        public Task<SharedMedia> CreateSharedMedia(string channelId, byte[] mainImage, byte[] thumbnail, MimeType mimeType, string filename, string caption)
        {
            return Task.Run(() =>
            {
                try
                {
                    var channel = _channelDataView.GetById(channelId);

                    var key = LanveriaSymmetricEncryption.GenerateAesKey();

                    var encryptionKey = EncryptionKey.FromSymmetricKey(key, MessageVersion.VersionForSending).Serialize();

                    var sharedMedia = SharedMedia.CreateLocal(_cachedFileRepository, channel.Id, EncryptedDataChunk.CreateFromUnencryptedData(thumbnail, encryptionKey), EncryptedDataChunk.CreateFromUnencryptedData(mainImage, encryptionKey), encryptionKey, MessageVersion.VersionForSending, mimeType.MimeString, filename, caption);

                    _sharedMediaRepository.Save(sharedMedia);

                    LogManager.Debug($"Create sharedmedia {sharedMedia.Id} for channel {channel.Id}");

                    return sharedMedia;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);

                    return null;
                }
            });
        }

        /// <summary>
        /// Creates and saves an Unsent media message pointing at the shared media. It runs on the
        /// thread pool and returns null on failure, including when sharedMedia is null.
        /// </summary>
        public Task<ChannelMediaMessage> PrepareMediaMessage(string channelId, string filename, string caption, SharedMedia sharedMedia)
        {
            return Task.Run(() =>
            {
                try
                {
                    var channel = _channelDataView.GetById(channelId);

                    var message = new ChannelMediaMessage(
                        ShortGuid.NewGuid(),
                        channelId,
                        channel.ServerChannelId,
                        _securityContext.UserId,
                        DateTime.Now,
                        DateTime.Now,
                        ChannelMessageState.Unsent,
                        filename,
                        caption,
                        sharedMedia.Id);

                    _channelMediaMessageRepository.Save(message);

                    return message;

                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);

                    return null;
                }
            });
        }

        /// <summary>
        /// Resolves ChannelDataView through Ioc rather than the injected field; if that returns
        /// null, nothing is changed and the current state is returned. Otherwise it applies
        /// ResendFailed and saves, finds the channel by server channel id, sends the stored message
        /// again and saves the result. There is no try here, so a missing message or channel throws
        /// to the caller.
        /// </summary>
        public ChannelMessageState ResendTextMessage(string messageId)
        {
            var message = _channelTextMessageRepository.Get(messageId);
            var channelDataView = Ioc.Get<ChannelDataView>();
            Channel channel = null;

            if (channelDataView != null)
            {
                message.ResendFailed();
                _channelTextMessageRepository.Save(message);
                channel = channelDataView.GetByServerChannelId(message.ServerChannelId);
                var privateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                message.SendUnsent(_channelPublisherService, channel.ServerChannelId, channel.EncryptionKey, privateKey);
                _channelTextMessageRepository.Save(message);
            }

            return message.State;
        }

        /// <summary>
        /// Only changes the state through ResendFailed and saves it; no upload or send happens
        /// here. The one-minute handler re-sends media messages whose stored state is Unsent.
        /// </summary>
        public ChannelMessageState ResendMediaMessage(string messageId)
        {
            var message = _channelMediaMessageRepository.Get(messageId);
            message.ResendFailed();
            _channelMediaMessageRepository.Save(message);
            return message.State;
        }

        /// <summary>
        /// Encrypts and stores the media, prepares an Unsent message, saves it and hands it to
        /// onMessagePrepared before any network work, so the caller can show it at once. The
        /// message is then marked busy in Session and uploaded if the channel is open. After a
        /// successful upload it is sent with delivery records and last-message update; a
        /// non-retryable failure marks it failed, and a closed channel marks it not sent. A
        /// retryable failure leaves it Unsent for the one-minute handler. Session must exist, so
        /// Start must have run.
        /// </summary>
        public async Task<ChannelMediaMessage> SendMediaMessage(string channelId, byte[] media, byte[] thumbnail, string filename, string caption, MimeType mimeType, Action<ChannelMediaMessage> onMessagePrepared = null)
        {
            try
            {
                LogManager.Debug("Sending image message");

                var sharedMedia = await this.CreateSharedMedia(channelId, media, thumbnail, mimeType, filename, caption);

                var message = await this.PrepareMediaMessage(channelId, filename, caption, sharedMedia);

                _channelMediaMessageRepository.Save(message);

                onMessagePrepared?.Invoke(message);

                try
                {
                    this.Session.InitiateSendingMessage(message.Id);

                    var channel = _channelDataView.GetById(channelId);

                    if (channel.IsOpenForCommunication)
                    {
                        var uploadResult = await sharedMedia.Upload(_apiClient, "https://api.messaging.example/api/images.generate_url", _securityContext.ApiToken, channel.NetworkId, channel.ServerChannelId,
                            EncryptedDataChunk.CreateFromUnencryptedData(thumbnail, sharedMedia.EncryptionKey),
                            EncryptedDataChunk.CreateFromUnencryptedData(media, sharedMedia.EncryptionKey));

                        if (uploadResult.Success == true)
                        {
                            _sharedMediaRepository.Save(sharedMedia);

                            _channelMediaMessageRepository.Save(message);

                            LogManager.Debug($"Create sharedmedia {sharedMedia.Id} for media message {message.Id}");

                            // Not awaited: the sweep of Unsent pin messages starts now, because
                            // pins wait for their media to be uploaded, and it runs alongside the
                            // rest of this method.
                            this.SendUnsentPinMediaMessagesAsync();

                            var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                            message.Send(_channelPublisherService, channel.EncryptionKey, signaturePrivateKey, sharedMedia);

                            LogManager.Debug("Image message sent on first attempt from channel");

                            this.CreateDeliveryReportRecords(channel, message.Id);

                            this.SentMessage(channel, message);
                        }
                        else if (uploadResult.CanRetry == false)
                        {
                            // A retryable failure takes neither branch, so the message stays
                            // Unsent and the one-minute handler picks it up once Session no longer
                            // marks it busy.
                            message.Fail();
                        }
                    }
                    else
                    {
                        message.NotSent();
                    }

                    // a state the publisher's reply stored meanwhile (sent, failed) stands
                    if (_channelMediaMessageRepository.Get(message.Id).State == ChannelMessageState.Unsent)
                        _channelMediaMessageRepository.Save(message);

                    return message;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);

                    return null;
                }
                finally
                {
                    // Always released, so the scheduler can retry the message on its next tick
                    // whatever happened above.
                    this.Session.ReleaseSendingMessage(message.Id);
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Forwards a media message by creating a new message that points at the source's existing
        /// SharedMedia, so no new key is made and nothing is uploaded again. The shared media is
        /// passed to Send, then delivery records, a second save and the last-message update follow.
        /// Any failure, such as a missing shared media row, is logged and the forward is dropped.
        /// </summary>
        private void ForwardMediaMessage(string channelId, ChannelMediaMessage src)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);

                var sharedMediaSrc = _sharedMediaRepository.Get(src.SharedMediaId);

                var message = new ChannelMediaMessage(
                    ShortGuid.NewGuid(),
                    channelId,
                    channel.ServerChannelId,
                    _securityContext.UserId,
                    DateTime.Now,
                    DateTime.Now,
                    ChannelMessageState.Unsent,
                    src.Filename,
                    src.Caption,
                    sharedMediaSrc.Id);

                _channelMediaMessageRepository.Save(message);

                var privateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                message.Send(_channelPublisherService, channel.EncryptionKey, privateKey, sharedMediaSrc);

                this.CreateDeliveryReportRecords(channel, message.Id);

                _channelMediaMessageRepository.Save(message);

                this.SentMessage(channel, message);

            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Goes through every Unsent pin message in all channels. A pin whose shared media no
        /// longer exists is marked failed. A pin is sent only once its channel is open and its
        /// media has been uploaded; any other pin stays Unsent for a later sweep. Only the state
        /// column is persisted, and sends are awaited one after another.
        /// </summary>
        private async Task SendUnsentPinMediaMessagesAsync()
        {
            var messageList = _channelPinnedMediaMessageRepository.GetByState(ChannelMessageState.Unsent.ToString());
            foreach (var message in messageList)
            {
                var sharedMedia = _sharedMediaRepository.Get(message.SharedImageId);
                if (sharedMedia == null)
                {
                    message.Fail();
                    _channelPinnedMediaMessageRepository.UpdateState(message);
                    continue;
                }

                var channel = _channelDataView.GetById(message.ChannelId);
                if (channel.IsOpenForCommunication && sharedMedia.IsUploaded)
                {
                    var privateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;
                    // The endpoint depends on the channel type; for channel types without a pin
                    // endpoint it is null.
                    await message.Send(_apiClient, this.GetPinMediaEndpointForChannelType(channel), _securityContext.ApiToken, _channelPublisherService, channel.NetworkId, channel.EncryptionKey, privateKey, sharedMedia);

                    _channelPinnedMediaMessageRepository.UpdateState(message);
                }
            }
        }

        /// <summary>
        /// Uses the pinned media's message id as the message id, which links the PinnedMedia row
        /// and the pin message. The pin is sent now only when the channel is open and the media
        /// already uploaded; otherwise it stays Unsent until a sweep after a media upload. The
        /// received event is published in both cases so the UI shows the pin at once.
        /// </summary>
        public async Task<ChannelPinnedMediaMessage> SendPinnedMediaMessage(Domain.Media.PinnedMedia pinnedMedia, SharedMedia sharedMedia, string channelId, string title)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);

                var message = new ChannelPinnedMediaMessage(pinnedMedia.MessageId, channelId, channel.ServerChannelId, _securityContext.UserId, sharedMedia.Id, DateTime.Now, DateTime.Now, title, ChannelMessageState.Unsent.ToString());

                _channelPinnedMediaMessageRepository.Save(message);

                if (channel.IsOpenForCommunication && sharedMedia.IsUploaded)
                {
                    var privateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                    await message.Send(_apiClient, this.GetPinMediaEndpointForChannelType(channel), _securityContext.ApiToken, _channelPublisherService, channel.NetworkId, channel.EncryptionKey, privateKey, sharedMedia);

                    _channelPinnedMediaMessageRepository.UpdateState(message);
                }

                var evt = new ChannelPinnedMediaMessageReceived(channelId, message.Id, message.SenderUserId, message.TimeSent, message.SharedImageId, message.PinTitle);

                _systemEventBus.Publish(evt); // update Ui

                return message;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Maps private message, private group and patient group channels to their pin endpoints
        /// and returns null for any other channel type.
        /// </summary>
        private string GetPinMediaEndpointForChannelType(Channel channel)
        {
            if (channel is PrivateMessageChannel)
            {
                return "https://api.messaging.example/api/channels.pin";
            }
            if (channel is PrivateGroupChannel)
            {
                return "https://api.messaging.example/api/groups.pin";
            }
            if (channel is PatientGroupChannel)
            {
                return "https://api.messaging.example/api/patients.pin";
            }
            return null;
        }

        /// <summary>
        /// Same mapping as the pin endpoints, for unpinning.
        /// </summary>
        private string GetUnpinMediaEndpointForChannelType(Channel channel)
        {
            if (channel is PrivateMessageChannel)
            {
                return "https://api.messaging.example/api/channels.unpin";
            }
            if (channel is PrivateGroupChannel)
            {
                return "https://api.messaging.example/api/groups.unpin";
            }
            if (channel is PatientGroupChannel)
            {
                return "https://api.messaging.example/api/patients.unpin";
            }
            return null;
        }

        /// <summary>
        /// Creates an Unsent unpin message that names the pin's message as the original and saves
        /// it. When the channel is open it is sent, its state is persisted whatever the result, and
        /// the UI event is published only on success. A closed channel returns false and leaves the
        /// Unsent row. Errors return false.
        /// </summary>
        public async Task<bool> SendUnpinnedImageRemovedMessageAsync(string channelId, Domain.Media.PinnedMedia pinnedMedia)
        {
            try
            {
                var channel = _channelDataView.GetById(channelId);

                var message = new ChannelPinnedMediaRemovedMessage(ShortGuid.NewGuid(), channelId, channel.ServerChannelId, _securityContext.UserId, DateTime.Now, DateTime.Now, pinnedMedia.Title, pinnedMedia.MessageId, ChannelMessageState.Unsent.ToString());

                _channelPinnedMediaRemovedMessageRepository.Save(message);

                if (channel.IsOpenForCommunication)
                {
                    var privateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                    var result = await message.Send(_apiClient, this.GetUnpinMediaEndpointForChannelType(channel), _securityContext.ApiToken, _channelPublisherService, channel.EncryptionKey, privateKey);

                    _channelPinnedMediaRemovedMessageRepository.UpdateState(message);

                    if (result == true)
                    {
                        var evt = new ChannelPinnedMediaRemovedMessageReceived(message.Id, message.ServerChannelId, message.SenderUserId, message.TimeSent, message.PinTitle, message.ChannelId, message.OriginalPinnedMessageId);

                        _systemEventBus.Publish(evt); // update Ui
                    }
                    return result;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// Retries every Unsent media message once a minute, one after another. A message still
        /// marked busy in Session is skipped; otherwise it is claimed, its content loaded, and it
        /// is uploaded if needed and sent. Missing content marks it failed, and a non-retryable
        /// upload failure also fails it. A retryable failure leaves it Unsent for the next tick.
        /// Because the handler is async void, the tick returns at the first await, and overlapping
        /// ticks are kept off the same message only by the Session claim.
        /// </summary>
        private async void Handler(SystemSchedulerOneMinuteFired systemSchedulerOneMinuteFired)
        {
            try
            {
                var unsentImages = _channelMediaMessageRepository.GetMessagesByState(ChannelMessageState.Unsent.ToString());

                foreach (var message in unsentImages)
                {
                    if (!this.Session.IsImageSending(message.Id))
                    {
                        this.Session.InitiateSendingMessage(message.Id);

                        try
                        {
                            // Create upload task from unsent image

                            LogManager.Debug("Resending image message " + message.Id + " on channelId " + message.ChannelId);

                            var channel = _channelDataView.GetById(message.ChannelId);

                            var sharedMedia = _sharedMediaRepository.Get(message.SharedMediaId);

                            if (channel.IsOpenForCommunication)
                            {
                                // Both parts are loaded through the shared media, which may use
                                // the cache or the server; when the shared media row is gone both
                                // stay null.
                                var thumbnail = sharedMedia == null ? null : await sharedMedia.RetrieveThumb(_apiClient, _sharedMediaRepository, _cachedFileRepository);

                                var media = sharedMedia == null ? null : await sharedMedia.RetrieveImage(_apiClient, _sharedMediaRepository, _cachedFileRepository);

                                // A missing thumbnail fails the message only when the media is
                                // recorded as having thumbnail content; missing main content
                                // always fails it.
                                if (sharedMedia == null || (sharedMedia.HasThumbContent == true && thumbnail == null) || media == null)
                                {
                                    LogManager.Debug("Could not find images locally when resending image message " + message.Id + " on channelId " + message.ChannelId);

                                    message.Fail();
                                }
                                else
                                {
                                    // Only try upload if the media still requires upload
                                    MediaUploadResult uploadResult = null;

                                    if (sharedMedia.IsUploaded == false)
                                    {
                                        uploadResult = await sharedMedia.Upload(_apiClient,
                                                                                "https://api.messaging.example/api/images.generate_url",
                                                                                _securityContext.ApiToken,
                                                                                channel.NetworkId,
                                                                                channel.ServerChannelId,
                                                                                thumbnail,
                                                                                media);
                                    }

                                    if (sharedMedia.IsUploaded == true || uploadResult.Success == true)
                                    {
                                        _sharedMediaRepository.Save(sharedMedia);

                                        _channelMediaMessageRepository.Save(message);

                                        this.SendUnsentPinMediaMessagesAsync();

                                        var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                                        message.Send(_channelPublisherService, channel.EncryptionKey, signaturePrivateKey, sharedMedia);

                                        this.CreateDeliveryReportRecords(channel, message.Id);

                                        this.SentMessage(channel, message);
                                    }
                                    else if (uploadResult.CanRetry == false)
                                    {
                                        message.Fail();
                                    }
                                }

                                // Saved after every attempt on an open channel, so Fail, Send and
                                // a state left unchanged all reach the store; for a closed channel
                                // nothing is saved and the message stays Unsent.
                                _channelMediaMessageRepository.Save(message);
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Error(ex.Message, ex);
                        }
                        finally
                        {
                            // Released even after an exception, so the message can be tried again
                            // on the next tick.
                            this.Session.ReleaseSendingMessage(message.Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance of this class: 0 means no read pass is
        /// pending, 1 means one is pending or running.
        /// </summary>
        private static int _readThrottle = 0;

        /// <summary>
        /// Starts at most one read pass at a time. A call made while a pass is pending or running
        /// is discarded, whatever channel it names, and is not queued. The pass waits 500 ms and
        /// then runs on the thread pool, so the caller gets no result and never sees its errors.
        /// The pass marks the channel read, sends read receipts or clears the server badge, marks
        /// the messages read locally and publishes LocalChannelRead.
        /// </summary>
        public void ReadChannel(string channelId)
        {
            if (Interlocked.Exchange(ref _readThrottle, 1) == 0)
            {
                Task.Delay(500).ContinueWith((task) =>
                {
                    var channel = _channelDataView.GetById(channelId);

                    LogManager.Debug("Sending read notifications");

                    try
                    {
                        string acknowledgementChannelId = null;

                        if (channel is PrivateMessageChannel)
                        {
                            var pmChannel = (PrivateMessageChannel)channel;

                            // Only private message, private group and patient group channels
                            // supply an acknowledgement channel; for a public group it stays null,
                            // so its unread messages are only marked read locally.
                            acknowledgementChannelId = pmChannel.ServerAcknowledgementChannelId;

                            pmChannel.Read();
                            _privateMessageChannelRepository.UpdateHasUnreadMessages(pmChannel);
                        }

                        if (channel is PrivateGroupChannel)
                        {
                            var gChannel = (PrivateGroupChannel)channel;

                            acknowledgementChannelId = gChannel.ServerAcknowledgementChannelId;

                            gChannel.Read();
                            _privateGroupChannelRepository.UpdateHasUnreadMessages(gChannel);
                        }

                        if (channel is PatientGroupChannel)
                        {
                            var pGChannel = (PatientGroupChannel)channel;

                            acknowledgementChannelId = pGChannel.ServerAcknowledgementChannelId;

                            pGChannel.Read();
                            _patientGroupChannelRepository.UpdateHasUnreadMessages(pGChannel);
                        }

                        if (channel is PublicGroupChannel)
                        {
                            var publicGChannel = (PublicGroupChannel)channel;
                            publicGChannel.Read();
                            _publicGroupChannelRepository.Save(publicGChannel);
                        }

                        if (channel.ServerChannelId != null)
                        {
                            var messageIds = _channelMessageDataView.GetUnreadMessageIdsByServerId(channel.ServerChannelId, _securityContext.UserId);

                            if (acknowledgementChannelId != null)
                            {
                                var signaturePrivateKey = _securityContext.Networks.First(n => n.NetworkId == channel.NetworkId).MyPrivateKey;

                                if (messageIds.Any())
                                {
                                    // Private groups whose acks are off because of the member
                                    // limit get a badge reset on the server instead of per-message
                                    // read receipts.
                                    if (channel is PrivateGroupChannel && AcksEnabledForChannel(channel) == false)
                                    {
                                        this.ClearBadgeCountOnServer();
                                    }
                                    else
                                    {
                                        this.SendReadNotification(_channelPublisherService, _securityContext.UserId, channel.ServerChannelId, acknowledgementChannelId, channel.EncryptionKey, signaturePrivateKey, messageIds.ToArray());
                                    }
                                }

                                // Marks exactly the ids read in the query above, so a message that
                                // arrives between that query and this call stays unread.
                                _channelMessageDataView.MarkSpecifiedUnreadMessagesAsRead(messageIds);
                            }
                            else
                                _channelMessageDataView.MarkSpecifiedUnreadMessagesAsRead(messageIds);

                            // System messages and pin or unpin messages are marked read by local
                            // channel id, separately from the unread-id list above.
                            _channelMessageDataView.MarkSystemMessagesAsReadByChannelId(channel.Id);
                            _channelMessageDataView.MarkPinUnpinMessagesAsReadByChannelId(channel.Id);
                        }

                        _systemEventBus.Publish(new LocalChannelRead(channelId));
                    }
                    catch (Exception ex)
                    {
                        LogManager.Error(ex.Message, ex);
                    }
                    finally
                    {
                        // Always reset, so the next ReadChannel call can start a new pass.
                        Interlocked.Exchange(ref _readThrottle, 0);
                    }
                });
            }
        }

        /// <summary>
        /// Fire-and-forget: async void, so the caller continues at once and any failure is only
        /// logged here. It posts a request naming the current user to the activity-clear endpoint
        /// through the retrying client.
        /// </summary>
        private async void ClearBadgeCountOnServer()
        {
            try
            {
                var requestParams = new ClearMessageActivityRequest
                {
                    SenderUserId = _securityContext.UserId
                };

                var request = requestParams.EncodeMessage();

                await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging.example/api/activity.clear"), request, 3, 1000, true, _securityContext.ApiToken);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Clears a channel's unread state without telling the server. It has no throttle and no
        /// delay, sends no read receipts, and marks the unread messages ignored rather than read,
        /// then publishes LocalChannelIgnored. The channel lookup is outside the try, so an
        /// exception there reaches the caller.
        /// </summary>
        public void IgnoreUnreadMessagesForChannel(string channelId)
        {
            var channel = _channelDataView.GetById(channelId);

            LogManager.Debug("Sending read notifications");

            try
            {
                if (channel is PrivateMessageChannel)
                {
                    var pmChannel = (PrivateMessageChannel)channel;
                    pmChannel.IgnoreUnread();
                    _privateMessageChannelRepository.UpdateHasUnreadMessages(pmChannel);
                }

                if (channel is PrivateGroupChannel)
                {
                    var gChannel = (PrivateGroupChannel)channel;
                    gChannel.IgnoreUnread();
                    _privateGroupChannelRepository.UpdateHasUnreadMessages(gChannel);
                }

                if (channel is PatientGroupChannel)
                {
                    var pGChannel = (PatientGroupChannel)channel;
                    pGChannel.IgnoreUnread();
                    _patientGroupChannelRepository.UpdateHasUnreadMessages(pGChannel);
                }

                if (channel is PublicGroupChannel)
                {
                    var publicGChannel = (PublicGroupChannel)channel;
                    publicGChannel.IgnoreUnread();
                    _publicGroupChannelRepository.Save(publicGChannel);
                }

                if (channel.ServerChannelId != null)
                {
                    // Only messages the current user has not read are marked ignored; the query
                    // needs the server channel id, so a channel that has none skips this step.
                    var messageIds = _channelMessageDataView.GetUnreadMessageIdsByServerId(channel.ServerChannelId, _securityContext.UserId);

                    _channelMessageDataView.MarkSpecifiedUnreadMessagesAsIgnored(messageIds);
                }

                _systemEventBus.Publish(new LocalChannelIgnored(channelId));
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds an unencrypted read receipt naming the server channel, the message ids, the
        /// reader and the local time. It is signed with the given key and queued at low priority to
        /// the acknowledgement channel, not the message channel. Errors are logged and nothing is
        /// returned, so the caller cannot tell whether it was queued.
        /// </summary>
        public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId, string serverChannelId, string acknowledgementChannelId, string encryptionKey, string signaturePrivateKey, string[] messageIds)
        {
            try
            {
                var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();

                var readMessage = new ChannelMessagesReadRequest
                {
                    MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessagesReadRequest)],
                    SenderId = userId,
                    IsEncrypted = false,
                    Content = new ChannelMessagesReadRequest.ChannelMessagesReadContent
                    {
                        ChannelId = serverChannelId,
                        MessageIds = messageIds,
                        UserId = userId,
                        TimeRead = DateTime.Now,
                    }
                };

                readMessage.Sign(signaturePrivateKey);

                channelPublisherService.QueueMessageForSending(acknowledgementChannelId, readMessage.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.Low);
            }
            catch (Exception ex)

            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// These four methods pass the request straight to MediaService. The callback, which may be
        /// null, is handed over as it is; the encrypted and unencrypted variants differ only in the
        /// MediaService method they call.
        /// </summary>
        public void RetrieveThumbnail(int sharedImageId, Action<EncryptedDataChunk> callback = null)
        {
            _mediaService.RetrieveThumb(sharedImageId, callback);
        }

        public void RetrieveImage(int sharedImageId, Action<EncryptedDataChunk> callback = null)
        {
            _mediaService.RetrieveMedia(sharedImageId, callback);
        }

        public void RetrieveUnencryptedThumbnail(int sharedImageId, Action<byte[]> callback = null, CancellationToken cancellationToken = new CancellationToken())
        {
            _mediaService.RetrieveUnencryptedThumb(sharedImageId, callback, cancellationToken);
        }

        public void RetrieveUnencryptedImage(int sharedImageId, Action<byte[]> callback = null)
        {
            _mediaService.RetrieveUnencryptedMediaContent(sharedImageId, callback);
        }

        /// <summary>
        /// Assigned in the constructor along with the fields at the top of the class.
        /// </summary>
        private readonly ChannelPublisherService _channelPublisherService;
        private readonly ChannelHistoryService _channelHistoryService;
        private NetworkUserRepository _networkUserRepository;

        /// <summary>
        /// Only channels that are UserChannels can be muted; an unknown id or another channel type
        /// returns false. The server call comes first, and the local mute flag is persisted and
        /// ChannelMuted published only when it succeeds. For a UserChannel type without a mute
        /// endpoint, GetMuteEndpoint throws and the returned task faults, since there is no catch
        /// here.
        /// </summary>
        public async Task<bool> MuteChannel(string channelId)
        {
            var channel = _channelDataView.GetById(channelId) as UserChannel;

            if (channel != null)
            {
                if (await channel.Mute(_apiClient, GetMuteEndpoint(channel), _securityContext.ApiToken))
                {
                    SaveChannelMuteStatus(channel);
                    _systemEventBus.Publish(new ChannelMuted(channelId));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of MuteChannel: server first, then the local flag and ChannelUnmuted only on
        /// success, and false for ids that are not UserChannels.
        /// </summary>
        public async Task<bool> UnmuteChannel(string channelId)
        {
            var channel = _channelDataView.GetById(channelId) as UserChannel;

            if (channel != null)
            {
                if (await channel.Unmute(_apiClient, GetMuteEndpoint(channel), _securityContext.ApiToken))
                {
                    SaveChannelMuteStatus(channel);
                    _systemEventBus.Publish(new ChannelUnmuted(channelId));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mute and unmute use the same endpoint per channel type; the action itself is chosen by
        /// the channel's Mute or Unmute call. Other channel types throw NotSupportedException.
        /// </summary>
        private string GetMuteEndpoint(UserChannel channel)
        {
            if (channel is PrivateMessageChannel)
            {
                return "https://api.messaging.example/api/channels.mute";
            }
            if (channel is PrivateGroupChannel)
            {
                return "https://api.messaging.example/api/groups.mute";
            }
            if (channel is PatientGroupChannel)
            {
                return "https://api.messaging.example/api/patients.mute";
            }

            throw new NotSupportedException("Channel does not support muting");
        }

        /// <summary>
        /// Persists only the IsMuted column for the three channel types that have a mute endpoint;
        /// any other type is left unsaved.
        /// </summary>
        private void SaveChannelMuteStatus(Channel channel)
        {
            if (channel is PrivateMessageChannel)
            {
                var pmChannel = (PrivateMessageChannel)channel;

                _privateMessageChannelRepository.UpdateIsMuted(pmChannel);
            }

            if (channel is PrivateGroupChannel)
            {
                var pgChannel = (PrivateGroupChannel)channel;

                _privateGroupChannelRepository.UpdateIsMuted(pgChannel);
            }

            if (channel is PatientGroupChannel)
            {
                var ppgChannel = (PatientGroupChannel)channel;

                _patientGroupChannelRepository.UpdateIsMuted(ppgChannel);
            }
        }

        /// <summary>
        /// Flags each listed channel as needing a history reload. An id with no local channel gives
        /// null, which matches no type check in SetPendingHistoryReloadOnChannel, so it is passed
        /// over without error.
        /// </summary>
        private void Handler(RestoreMessageHistory evt)
        {
            foreach (var serverChannelId in evt.ServerChannelIds)
            {
                var channel = _channelDataView.GetByServerChannelId(serverChannelId);

                SetPendingHistoryReloadOnChannel(channel, PendingHistoryReloadStates.Yes);
            }
        }

        /// <summary>
        /// Stores the state as its integer value and persists only that column, for private
        /// message, private group and patient group channels; any other channel type, and null, is
        /// left unchanged.
        /// </summary>
        public void SetPendingHistoryReloadOnChannel(Channel channel, PendingHistoryReloadStates state)
        {
            if (channel is PrivateMessageChannel)
            {
                var pmChannel = (PrivateMessageChannel)channel;

                pmChannel.PendingHistoryReload = (int)state;
                _privateMessageChannelRepository.UpdatePendingHistoryReload(pmChannel);
            }

            if (channel is PrivateGroupChannel)
            {
                var pgChannel = (PrivateGroupChannel)channel;

                pgChannel.PendingHistoryReload = (int)state;
                _privateGroupChannelRepository.UpdatePendingHistoryReload(pgChannel);
            }

            if (channel is PatientGroupChannel)
            {
                var ppgChannel = (PatientGroupChannel)channel;

                ppgChannel.PendingHistoryReload = (int)state;
                _patientGroupChannelRepository.UpdatePendingHistoryReload(ppgChannel);
            }
        }

        /// <summary>
        /// Returns the shared media row or null; a missing row is logged at debug level and a
        /// lookup failure is logged as an error, so both give null.
        /// </summary>
        public SharedMedia GetSharedMedia(int sharedMediaId)
        {
            try
            {
                var media = _sharedMediaRepository.Get(sharedMediaId);

                if (media == null)
                    LogManager.Debug($"Request for shared media id {sharedMediaId} returned null. No shared media record exists.");

                return media;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return null;
            }
        }

        /// <summary>
        /// Forwards by message type. Text is sent again with an empty reply id, so the reply link
        /// is not carried over. Media reuses its shared media through ForwardMediaMessage. Contact
        /// cards send the same content object again. Any other type, or an id with no stored
        /// message, does nothing.
        /// </summary>
        public void ForwardMessageToChannel(string channelId, string messageId)
        {
            var src = _channelMessageDataView.Get(messageId);

            if (src is ChannelTextMessage)
            {
                this.SendTextMessage(channelId, ((ChannelTextMessage)src).Content, ((ChannelTextMessage)src).FormattedContent, string.Empty);
            }

            if (src is ChannelMediaMessage)
            {
                this.ForwardMediaMessage(channelId, (ChannelMediaMessage)src);
            }

            if (src is ChannelContactSharingMessage)
            {
                this.SendContactSharingMessage(channelId, ((ChannelContactSharingMessage)src).Content);
            }
        }

        /// <summary>
        /// Null or empty ids return null without a store lookup; ReceiveMessage depends on this for
        /// channels that have no last message yet.
        /// </summary>
        public ChannelMessage GetChannelMessage(string messageId)
        {
            if (string.IsNullOrEmpty(messageId))
            {
                return null;
            }

            return _channelMessageDataView.Get(messageId);
        }

        /// <summary>
        /// A null networkId falls back to the user's first network, or stays null when the user has
        /// none. The four settings are stored locally only when the HTTP call succeeds and the
        /// decoded response reports success. The return value is that response flag, or false on an
        /// HTTP error or exception.
        /// </summary>
        public async Task<bool> SetMuteDefaults(string networkId, bool mutePatientsOpenedByMe, bool mutePatientsOpenedByOthers, bool mutePrivateGroupsOpenedByMe, bool mutePrivateGroupsOpenedByOthers)
        {
            try
            {
                var toSend = new SetMuteSettingsRequestMessage();
                toSend.NetworkId = networkId ?? _securityContext.Networks.FirstOrDefault()?.NetworkId;
                toSend.MutePatientGroupsOpenedByMe = mutePatientsOpenedByMe;
                toSend.MutePatientGroupsOpenedByOthers = mutePatientsOpenedByOthers;
                toSend.MutePrivateGroupsOpenedByMe = mutePrivateGroupsOpenedByMe;
                toSend.MutePrivateGroupsOpenedByOthers = mutePrivateGroupsOpenedByOthers;

                var request = toSend.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging.example/api/user.mute_settings"), request, 3, 1000, true, _securityContext.ApiToken);
                if (response.IsSuccessStatusCode)
                {
                    var responseMessage = response.Response.DecodeMessage<ResponseMessageBase>();

                    if (responseMessage.ResponseSuccess)
                    {
                        _appConfigRepository.SetMutePatientsOpenedByMe(mutePatientsOpenedByMe);
                        _appConfigRepository.SetMutePatientsOpenedByOthers(mutePatientsOpenedByOthers);
                        _appConfigRepository.SetMutePrivateGroupsOpenedByMe(mutePrivateGroupsOpenedByMe);
                        _appConfigRepository.SetMutePrivateGroupsOpenedByOthers(mutePrivateGroupsOpenedByOthers);
                    }
                    return responseMessage.ResponseSuccess;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// The local silent-mode flag is set only when the HTTP status is successful; the response
        /// body is not decoded. The same status is returned, and an exception returns false.
        /// </summary>
        public async Task<bool> EnterSilentMode()
        {
            try
            {
                var requestParams = new SetOfflineModeRequestMessage
                {
                    IsOffline = true
                };

                var request = requestParams.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging.example/api/user.offline"), request, 3, 1000, true, _securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    _appConfigRepository.SetSilentMode(true);
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// Mirror of EnterSilentMode with IsOffline false: the local flag is cleared only on a
        /// successful status.
        /// </summary>
        public async Task<bool> ExitSilentMode()
        {
            try
            {
                var requestParams = new SetOfflineModeRequestMessage
                {
                    IsOffline = false
                };

                var request = requestParams.EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri("https://api.messaging.example/api/user.offline"), request, 3, 1000, true, _securityContext.ApiToken);

                if (response.IsSuccessStatusCode)
                {
                    _appConfigRepository.SetSilentMode(false);
                }

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// Asks the history service to reload the channel's history without a stream callback. On
        /// success the channel's pending-reload flag goes back to No, so it is not reloaded again.
        /// Exceptions are sent to Sentry and logged, then false is returned.
        /// </summary>
        public async Task<bool> ReloadMessageHistory(Channel channel)
        {
            try
            {
                var result = await _channelHistoryService.Reload(channel.ServerChannelId, null);
                if (result)
                {
                    SetPendingHistoryReloadOnChannel(channel, PendingHistoryReloadStates.No);
                }

                return result;
            }
            catch (Exception ex)
            {
                Sentry.SentrySdk.CaptureException(ex);

                LogManager.Error(ex.Message, ex);

                return false;
            }
        }

        /// <summary>
        /// Same as ReloadMessageHistory, but passes streamCallbackComplete to the history service,
        /// which is given the callback as it is.
        /// </summary>
        public async Task<bool> ReloadMessageHistoryInChat(Channel channel, Action<int> streamCallbackComplete)
        {
            try
            {
                var result = await _channelHistoryService.Reload(channel.ServerChannelId, streamCallbackComplete);
                if (result)
                {
                    SetPendingHistoryReloadOnChannel(channel, PendingHistoryReloadStates.No);
                }

                return result;
            }
            catch (Exception ex)
            {
                Sentry.SentrySdk.CaptureException(ex);

                LogManager.Error(ex.Message, ex);

                return false;
            }
        }
    }
}

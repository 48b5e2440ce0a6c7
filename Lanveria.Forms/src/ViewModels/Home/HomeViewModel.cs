/*
 * Builds the home list of channel messages in which the signed-in user was mentioned, limited to
 * channels the channel menu manager knows and, optionally, to selected carespaces (networks). The
 * constructor wires the filter messages, builds a message controller with all known users and
 * starts a background load of the latest mentions. It then listens for channel changes and
 * event-bus messages. Loaded mentions become MessageModel items that are published to Messages on
 * the main thread. Live text, delete, header and remove events then patch that collection in
 * place, kept newest first by DoCompare, with _messagesLock guarding the lookups.
 */
using Sentry;
using Lanveria.Forms.Controllers;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Care;
using Lanveria.Forms.ViewModels.Messages;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.PrivateGroups;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Domain;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Home
{
    /// <summary>
    /// Home screen. Lists the messages in which the user was mentioned.
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// The user signed in context manager.
        /// </summary>
        protected readonly SecurityContext _securityContext;
        /// <summary>
        /// The channel menu manager
        /// </summary>
        readonly ChannelMenuManager _channelMenuManager;

        /// <summary>
        /// Looks up a channel's last message when a tapped mention opens its thread.
        /// </summary>
        readonly ChannelManager _channelManager;
        /// <summary>
        /// The channel message data view
        /// </summary>
        protected readonly ChannelMessageDataView _channelMessageDataView;
        /// <summary>
        /// The network user manager
        /// </summary>
        readonly NetworkUserManager _networkUserManager;
        /// <summary>
        /// Its State and CurrentActivity decide ShowConnectingMessage when the service state
        /// changes.
        /// </summary>
        readonly ChannelCommunicationService _channelCommunicationService;
        /// <summary>
        /// This and _networkRepository are read only while building the message controller's member
        /// list.
        /// </summary>
        readonly NetworkUserRepository _networkUserRepository;
        readonly NetworkRepository _networkRepository;
        bool _isBusyLoadingFromRepo;
        /// <summary>
        /// Mention count reported by the data view, refreshed on every load; with _loadedMessages
        /// it drives HasEarlierMessages.
        /// </summary>
        int _totalMessages = 0;
        int _loadedMessages = 0;
        /// <summary>
        /// Set at the end of PopulateMessages to the earliest media-message date in the batch, or
        /// to the current time when there is none.
        /// </summary>
        DateTime _earliestMentionsMessage;
        /// <summary>
        /// Created once in the constructor and used to turn raw channel messages into MessageModel
        /// items.
        /// </summary>
        MessageController _messageController;
        readonly ChannelTextMessageRepository _channelTextMessageRepository;
        /// <summary>
        /// Page size: each load asks the data view for at most 50 mentions.
        /// </summary>
        private readonly int _messageHistoryCount = 50;

        ObservableCollection<MessageModel> _messages;
        /// <summary>
        /// The setter also raises ShowEmptyListLabel, because that label depends on the collection
        /// now assigned.
        /// </summary>
        public ObservableCollection<MessageModel> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                OnPropertyChanged(nameof(Messages));
                OnPropertyChanged(nameof(ShowEmptyListLabel));
            }
        }

        IList<CarespaceFilterModel> _filters;
        /// <summary>
        /// Setting filters also sets IsFilterActive, which is true only for a non-null, non-empty
        /// list. For example, an empty list gives false, so PopulateMessages then skips the
        /// carespace filter.
        /// </summary>
        public IList<CarespaceFilterModel> Filters
        {
            get => _filters;
            set
            {
                _filters = value;
                if (value.IsNotNull() && value.Count > 0)
                {
                    IsFilterActive = true;
                }
                else
                {
                    IsFilterActive = false;
                }
                OnPropertyChanged(nameof(Filters));
            }
        }

        bool _isFilterActive;
        public bool IsFilterActive
        {
            get => _isFilterActive;
            set
            {
                _isFilterActive = value;
                OnPropertyChanged(nameof(IsFilterActive));
            }
        }

        bool _showConnectingMessage;
        public bool ShowConnectingMessage
        {
            get => _showConnectingMessage;
            protected set
            {
                _showConnectingMessage = value;
                OnPropertyChanged(nameof(ShowConnectingMessage));
            }
        }

        /// <summary>
        /// Computed on each read. It is raised from the Messages setter and after handler adds and
        /// removes, since it is not notified on its own.
        /// </summary>
        public bool ShowEmptyListLabel
        {
            get => Messages.Count() == 0;
        }

        /// <summary>
        /// Held while event handlers search or change Messages. Inserts and removes posted to the
        /// main thread run after the lock is released.
        /// </summary>
        object _messagesLock = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="HomeViewModel" /> class.
        /// </summary>
        /// <param name="channelMenuManager">The channel menu manager.</param>
        /// <param name="securityContext">The user signed in context.</param>
        public HomeViewModel(ChannelMessageDataView channelMessageDataView, NetworkUserManager networkUserManager,
            ChannelMenuManager channelMenuManager, SecurityContext securityContext, ChannelManager channelManager,
            ChannelCommunicationService channelCommunicationService,
            NetworkUserRepository networkUserRepository, NetworkRepository networkRepository)
        {
            _channelMenuManager = channelMenuManager;
            _networkUserManager = networkUserManager;
            _channelMessageDataView = channelMessageDataView;
            _securityContext = securityContext;
            _channelManager = channelManager;
            _channelCommunicationService = channelCommunicationService;
            _networkRepository = networkRepository;
            _networkUserRepository = networkUserRepository;
            // The filter subscriptions and the message controller are set up before the first
            // load, because PopulateMessages uses the controller and the filter state.
            SetupPageEvents();
            SetupMessageController();
            // Messages must exist before LoadMentions starts, because handlers and
            // ShowEmptyListLabel read it.
            Messages = new ObservableCollection<MessageModel>();
            // Not awaited, so the constructor returns while the mentions load on a background
            // thread.
            LoadMentions();
            _channelMenuManager.OnChannelsChanged += _channelMenuManager_OnChannelsChanged;
            _eventBus.Subscribe<ChannelTextMessageReceived>(Handler);
            _eventBus.Subscribe<ChannelDeleteMessageReceived>(Handler);
            _eventBus.Subscribe<ChannelCommunicationServiceStateChanged>(Handler);
        }

        /// <summary>
        /// Called when the view model is being disposed.
        /// </summary>
        /// <param name="disposing">True if called from the Dispose method; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Makes a second Dispose call a no-op.
            if (disposed)
                return;

            // The channel and event-bus subscriptions are removed only when called with disposing
            // set to true.
            if (disposing)
            {
                _channelMenuManager.OnChannelsChanged -= _channelMenuManager_OnChannelsChanged;
                _eventBus.Unsubscribe<ChannelTextMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelDeleteMessageReceived>(Handler);
                _eventBus.Unsubscribe<ChannelCommunicationServiceStateChanged>(Handler);
            }

            disposed = true;
        }

        /// <summary>
        /// Async Initialize function, to be overridden by implementing classes.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        void SetupMessageController()
        {
            // ChannelMembers starts with the signed-in user, then adds every user of every network
            // in the repository. A user in two networks is added once for each network.
            _messageController = new MessageController(_securityContext.UserId);
            _messageController.ChannelMembers = new ObservableCollection<UserModel>();
            _messageController.ChannelMembers.Add(new UserModel(_securityContext.UserId, _securityContext.FirstName, _securityContext.LastName));
            foreach (var network in _networkRepository.GetAll().ToList())
            {
                foreach (var user in _networkUserRepository.GetAll(network.NetworkId).ToList()
                    .ConvertAll(x => new UserModel(x.UserId, x.FirstName, x.LastName)))
                {
                    _messageController.ChannelMembers.Add(user);
                }

            }

        }


        /// <summary>
        /// For example, 50 loaded of 120 mentions gives true.
        /// </summary>
        public bool HasEarlierMessages()
        {
            return _loadedMessages < _totalMessages;
        }

        /// <summary>
        /// Fetching, counting and populating all run on the thread pool. The catch covers only
        /// scheduling the task, so exceptions thrown inside the lambda end up in the returned task.
        /// </summary>
        public Task LoadMentions()
        {

            try
            {
                return Task.Run(() =>
                {
                    List<ChannelMessage> messages = _channelMessageDataView.GetMentions(_messageHistoryCount);
                    _totalMessages = _channelMessageDataView.GetNumberOfMentions();
                    // Passing false makes PopulateMessages replace the whole list rather than
                    // insert into it.
                    PopulateMessages(messages, false);
                });
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
            return null;
        }

        /// <summary>
        /// Contains no await, so it runs to completion on the caller's thread. From LoadMentions
        /// that is a thread-pool thread.
        /// </summary>
        private async void PopulateMessages(List<ChannelMessage> messages, bool isLoadingFromRepo)
        {
            var messageModels = new List<MessageModel>();
            var filtered = new List<MessageModel>();

            // Messages whose ServerChannelId matches no menu channel are dropped. Each kept
            // message is built with the sender's handle, or "Lanveria" when SenderUserId is null,
            // a flag for whether the sender is the current user, and a flag that is true when
            // there is no sender.
            messageModels = messages.Where(x => _channelMenuManager.Channels.FirstOrDefault(y => y.ServerChannelId == x.ServerChannelId) != null).ToList().ConvertAll(x =>
                _messageController.BuildMessage(_channelMenuManager.Channels.FirstOrDefault(y => y.ServerChannelId == x.ServerChannelId), x, x.SenderUserId != null ? _networkUserManager.GetUserHandleByUserId(x.SenderUserId) : "Lanveria", x.SenderUserId == _securityContext.UserId, x.SenderUserId == null));

            // The first load counts built models, and later loads add the raw fetched count. For
            // example, if 50 are fetched and 48 are in known channels, the count is 48; a further
            // call fetching 50 makes it 98.
            if (_loadedMessages == 0)
            {
                _loadedMessages = messageModels.Count;
            }
            else
            {
                _loadedMessages += messages.Count;
            }

            _totalMessages = _channelMessageDataView.GetNumberOfMentions();

            // The carespace filter runs after counting, so the counts ignore it.
            if (IsFilterActive)
            {
                messageModels = messageModels.Where(x => Filters.Any(carespace => x.NetworkId == carespace.Id)).ToList();
            }
            // A full load replaces the collection sorted newest first. Otherwise each model is
            // inserted in place with DoCompare. Both changes run on the main thread.
            if (!isLoadingFromRepo)
            {
                messageModels = messageModels.OrderByDescending(x => x.Date).ToList();
                Device.BeginInvokeOnMainThread(() => Messages = new ObservableCollection<MessageModel>(messageModels));
            }
            else
            {

                Device.BeginInvokeOnMainThread(() => messageModels.ForEach(x =>
                {
                    Messages.AddSorted(x, DoCompare);
                }));
            }
            // Only ChannelMediaMessage items count here; the lookup runs over the batch after
            // filtering.
            _earliestMentionsMessage = messageModels.Where(x => x.MessageLegacyType == MessageLegacyType.ChannelMediaMessage).Any() ? messageModels.Where(x => x.MessageLegacyType == MessageLegacyType.ChannelMediaMessage).Min(n => n.Date) : DateTime.Now;
        }

        /// <summary>
        /// The arguments are swapped so later dates sort first. With arg1 at 10:00 and arg2 at
        /// 11:00, the result is positive, so arg1 goes after arg2.
        /// </summary>
        public int DoCompare(MessageModel arg1, MessageModel arg2)
        {
            return DateTime.Compare(arg2.Date, arg1.Date);
        }
        /// <summary>
        /// Opens a modal menu with three entries, each bound to a command that opens a creation
        /// view off the home stack.
        /// </summary>
        async Task ShowCreateItemMenu()
        {
            await NavigationService.NavigateModallyToAsync(new ChatMenuView(new List<ThreadMenuModel>()
            {
                new ThreadMenuModel{MenuIcon = "\uF368", Name = "Private Message", Command = PrivateMessageCommand},
                new ThreadMenuModel{MenuIcon = "\uF848", Name = "Private Group", Command = PrivateGroupCreateCommand},
                new ThreadMenuModel{MenuIcon = "\uF2E3", Name = "Patient Thread", Command = PatientCreateCommand}
            }, "Start a Conversation"), true);
        }

        /// <summary>
        /// Finds the channel by the message's ThreadId and builds a ThreadModel from its last
        /// message, that sender's handle, the matching carespace and its colour. It then opens
        /// ChatView, marked as patient when the category is Patient and positioned at the tapped
        /// message id.
        /// </summary>
        async void TapPress(MessageModel messageModel)
        {
            var carespaces = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();
            var channel = _channelMenuManager.Channels.FirstOrDefault(x => x.ChannelId == messageModel.ThreadId);
            var thread = new ThreadModel(channel, _channelManager.GetChannelMessage(channel.LastMessageId), _networkUserManager.GetUserHandle(channel.NetworkId, _channelManager.GetChannelMessage(channel.LastMessageId)?.SenderUserId), carespaces.FirstOrDefault(y => y.Id == channel.NetworkId), CarespaceHelper.ThreadColor(carespaces, channel));
            await NavigationService.NavigateModallyToAsync(new ChatView(thread, thread.MessageCategory == MessageCategory.Patient, messageModel.Id), true);
        }

        /// <summary>
        /// Clears the filters, reloads, and then sends "removefilterselected" with this view model
        /// as sender. The subscriptions in SetupPageEvents accept only CareViewModel and
        /// MessagesViewModel senders, so this one is not received here.
        /// </summary>
        public ICommand RemoveFilterCommand => new Command<string>(async nothing =>
        {
            Filters = null;
            await LoadMentions();
            MessagingCenter.Send(this, "removefilterselected");
        });


        /// <summary>
        /// Opens the filter view with every network as a candidate and a copy of the current
        /// selection. The choice comes back through the "messagefilterselected" subscription in
        /// SetupPageEvents.
        /// </summary>
        public ICommand FilterCarespaceCommand => new AsyncCommand(_ =>
        {
            var messageevent = "messagefilterselected";
            var carespaces = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();
            var selected = Filters?.ToList();
            return NavigationService.NavigateModallyToAsync(new FilterCarespaceView(messageevent, carespaces, selected), true);
        });
        public ICommand TapPressCommand => new Command<MessageModel>(TapPress);
        public ICommand BackCommand => new AsyncCommand(_ => GoBack());
        public ICommand NewMenuCommand => new AsyncCommand(_ => ShowCreateItemMenu());

        public ICommand SearchCommand => new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new SearchApplicationView(), true));
        public ICommand PatientCreateCommand => new AsyncCommand(_ => NavigationService.NavigateModallyOffHomeStackAsync(new PatientCaseCreateView(), true));
        public ICommand PrivateMessageCommand => new AsyncCommand(_ => NavigationService.NavigateModallyOffHomeStackAsync(new PrivateMessageView(), true));
        public ICommand PrivateGroupCreateCommand => new AsyncCommand(_ => NavigationService.NavigateModallyOffHomeStackAsync(new PrivateGroupCreateView(), true));


        /// <summary>
        /// A filter choice sets Filters and reloads. A filter removal sent from CareViewModel or
        /// MessagesViewModel clears Filters and reloads, which keeps the home list in step with
        /// those screens.
        /// </summary>
        void SetupPageEvents()
        {
            MessagingCenter.Subscribe<FilterCarespaceViewModel, List<CarespaceFilterModel>>(this, "messagefilterselected", async (sender, args) =>
            {
                Filters = args;
                await LoadMentions();
            });

            MessagingCenter.Subscribe<CareViewModel>(this, "removefilterselected", async sender =>
            {
                Filters = null;
                await LoadMentions();
            });
            MessagingCenter.Subscribe<MessagesViewModel>(this, "removefilterselected", async sender =>
            {
                Filters = null;
                await LoadMentions();
            });
        }

        /// <summary>
        /// ShowConnectingMessage mirrors the menu manager's IsCheckingMessages.
        /// currentChannelChange keeps the name of the operation being handled so the log says which
        /// one failed.
        /// </summary>
        async void _channelMenuManager_OnChannelsChanged(ChannelMenuManager.ChannelsChangedEventArgs args)
        {
            string currentChannelChange = string.Empty;
            try
            {
                bool triggerdelay = false;
                ShowConnectingMessage = _channelMenuManager.IsCheckingMessages;
                foreach (var channelChange in args.Changes)
                {
                    currentChannelChange = channelChange.Operation.AsString();
                    switch (channelChange.Operation)
                    {
                        // Removes every listed message of the removed channel while holding the
                        // lock, on the thread that raised the event.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Remove:
                            lock (_messagesLock)
                            {
                                var removes = Messages.Where(x => x.ThreadId == channelChange.Channel.ChannelId).ToList();
                                if (removes.Count() > 0)
                                {
                                    foreach (var remove in removes)
                                    {
                                        Messages.Remove(remove);
                                    }
                                    // Once set, triggerdelay stays true, so every later change in
                                    // the same event also waits 100 ms.
                                    triggerdelay = true;
                                }
                            }
                            if (triggerdelay)
                                await Task.Delay(100);
                            break;
                        // Renames each message of the channel, then repositions it on the main
                        // thread. When MoveItemSorted moves nothing, Messages is raised instead so
                        // the renamed row refreshes.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.HeaderUpdate:
                            lock (_messagesLock)
                            {
                                foreach (var message in Messages.Where(x => x.ThreadId == channelChange.Channel.ChannelId))
                                {
                                    message.UpdateChannelName(channelChange.Channel.ChannelHeader);
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        if (!MoveItemSorted(Messages, message, DoCompare))
                                        {
                                            OnPropertyChanged(nameof(Messages));
                                        }
                                    });

                                }
                                triggerdelay = true;
                            }
                            if (triggerdelay)
                                await Task.Delay(100);
                            break;
                    }
                }

            }
            catch (Exception e)
            {
                // The operation name is logged with the exception, which is also sent to Sentry.
                LogManager.Error(currentChannelChange, e);
                SentrySdk.CaptureException(e);
            }
        }

        /// <summary>
        /// The target is one past the last item that sorts before newItem. Take [12:00, 11:00
        /// (item), 10:00]: 12:00 precedes the item, so the target is 1, equal to the original
        /// index, and the method returns false. When nothing precedes the item, IndexOf gives -1,
        /// so the target becomes 0 and the item moves to the front.
        /// </summary>
        public bool MoveItemSorted<T>(ObservableCollection<T> list, T newItem, Func<T, T, int> comparer)
        {
            var originalIndex = list.IndexOf(newItem);
            var newIndex = list.IndexOf(list.LastOrDefault(item => comparer(item, newItem) < 0)) + 1;

            //no item, or there was no difference in the indext
            if (originalIndex == -1 || newIndex == -1)
                return false;

            // Taking the item out of its original slot shifts later positions down by one. For
            // example, original 0 and computed 3 become a final index of 2.
            if (newIndex > originalIndex)
                newIndex--;

            if (originalIndex == newIndex)
                return false;

            try
            {
                // Clamped so the target never exceeds the collection size.
                if (newIndex > list.Count) newIndex = list.Count;
                list.Move(originalIndex, newIndex);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only mentions in a channel known to the menu manager are added. With null Filters every
        /// network passes; otherwise the message's network must be selected.
        /// </summary>
        async void Handler(ChannelTextMessageReceived msg)
        {
            try
            {
                if (msg.IsMentioned)
                {
                    bool triggerdelay = false;
                    bool newUpdate = false;
                    lock (_messagesLock)
                    {
                        ChannelMenuChannelModel channel = _channelMenuManager.Channels.FirstOrDefault(x => x.ChannelId == msg.ChannelId);
                        if (channel.IsNotNull())
                        {
                            if (Filters.IsNull())
                            {
                                newUpdate = true;
                            }
                            if (Filters.IsNotNull() && Filters.Any(x => x.Id == msg.NetworkId))
                            {
                                newUpdate = true;
                            }
                            if (newUpdate)
                            {
                                // TimeSent is passed for both timestamp arguments, and the state
                                // is passed as its string form.
                                var newmessage = new ChannelTextMessage(msg.Id, msg.ChannelId, channel.ServerChannelId, msg.SenderUserId, msg.Content, msg.TimeSent, msg.TimeSent, msg.State.ToString(), false, msg.FormattedContent, msg.ReplyToId, msg.IsMentioned);

                                // The model is built and inserted in date order on the main
                                // thread, after which the empty label is re-evaluated.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    var messageModel = _messageController.BuildMessage(channel, newmessage, _networkUserManager.GetUserHandleByUserId(msg.SenderUserId), msg.SenderUserId == _securityContext.UserId, false);
                                    Messages.AddSorted(messageModel, DoCompare);
                                    OnPropertyChanged(nameof(ShowEmptyListLabel));
                                });
                                triggerdelay = true;
                            }

                        }
                    }
                    if (triggerdelay)
                        await Task.Delay(100);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Finds the deleted message by OriginalMessageId and removes it on the main thread.
        /// triggerdelay is set even when no message matched, so the 100 ms wait always happens.
        /// </summary>
        async void Handler(ChannelDeleteMessageReceived e)
        {
            bool triggerdelay = false;
            try
            {
                lock (_messagesLock)
                {
                    var msg = Messages?.FirstOrDefault(n => (n.Id == e.OriginalMessageId));
                    if (msg != null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Messages.Remove(msg);
                            OnPropertyChanged(nameof(ShowEmptyListLabel));
                        });
                    }
                    triggerdelay = true;
                }
                if (triggerdelay)
                    await Task.Delay(100);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }
        /// <summary>
        /// The banner shows only while the service is not Connected and is either preloading
        /// history or subscribing to PubNub.
        /// </summary>
        void Handler(ChannelCommunicationServiceStateChanged evt)
        {
            ShowConnectingMessage = (_channelCommunicationService.State != ChannelCommunicationServiceStates.Connected
                && (_channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.PreloadingHistory
                    || _channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.SubscribingToPubnub));
        }

    }
}

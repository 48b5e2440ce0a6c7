/*
 * Keeps an observable, newest-first list of chat threads for a messages screen and keeps it
 * current as channels change. LoadMessagesThreads rebuilds the whole list on a background task
 * from ChannelMenuManager's channels, narrowed by the TabFilter category and any carespace
 * Filters, and then swaps in a new Messages collection. After that, OnChannelsChanged events edit
 * the existing list in place by removing, inserting in sorted position, moving or updating fields,
 * under _messagesLock, which also guards the bulk swap. Event bus and MessagingCenter
 * subscriptions made in the constructor drive the connecting banner, patient-closed alerts and
 * filter changes, and commands open modal views for filtering, search and starting conversations.
 */
using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;

using System.Threading.Tasks;

using System.Windows.Input;

using Lanveria.Forms.Models;

using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.ViewModels.Care;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.PrivateGroups;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;

using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;

using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;
using Lanveria.Mobile.Mothership.Domain.Security;

using Lanveria.Mobile.Mothership.Infrastructure.Logging;

using Xamarin.Essentials;
using Xamarin.Forms;


using Lanveria.Forms.ViewModels.Home;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.XamarinForms.Controls.Helpers;

using Sentry;
using Lanveria.Forms.Helpers;

namespace Lanveria.Forms.ViewModels.Messages
{
    public class MessagesViewModel : BaseViewModel
    {
        readonly EventBus _eventBus;
        readonly ChannelMenuManager _channelMenuManager;
        readonly ChannelManager _channelManager;
        readonly NetworkUserManager _networkUserManager;
        readonly SecurityContext _securityContext;
        readonly ChannelCommunicationService _channelCommunicationService;
        /// <summary>
        /// One CarespaceFilterModel per network, rebuilt by every LoadFromStorage run.
        /// ShowCreateItemMenu reads it to check permissions, so until the first load has run it is
        /// null and the menu offers only "Private Message".
        /// </summary>
        List<CarespaceFilterModel> Carespaces;
        /// <summary>
        /// Static, so every instance of this view model shares one lock. It is held around each
        /// search or edit of Messages in the channel-change handler and around the collection swap
        /// in LoadMessagesThreads.
        /// </summary>
        private static readonly object _messagesLock = new object();
        private ObservableCollection<ThreadModel> _messages;

        /// <summary>
        /// The setter also raises ShowLoadingMessages because that property is derived from the
        /// collection's count. In-place adds and removes made by the change handler do not raise it
        /// again here.
        /// </summary>
        public ObservableCollection<ThreadModel> Messages
        {
            get => _messages;
            set
            {
                _messages = value;
                OnPropertyChanged(nameof(Messages));
                OnPropertyChanged(nameof(ShowLoadingMessages));
            }
        }


        /// <summary>
        /// Null means not yet computed. The first read of ShowMessageCount fills it and it is never
        /// reset, so later changes to the networks' preview features are not seen by this instance.
        /// </summary>
        private bool? _showMessageCount;

        public bool ShowMessageCount
        {
            get
            {
                if (_showMessageCount == null)
                {
                    // True when any network's PreviewFeatures contains "showmessagecount". A
                    // network whose PreviewFeatures is null counts as false.
                    _showMessageCount = _securityContext.Networks.Any(n => n.PreviewFeatures?.Contains("showmessagecount") ?? false);
                }

                return _showMessageCount.Value;
            }
        }

        public bool HideMessageCount => !ShowMessageCount;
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
        /// True whenever the list is empty, including after a load that found nothing.
        /// EmptyListDisplayText is what tells those two cases apart on screen.
        /// </summary>
        public bool ShowLoadingMessages => Messages.Count() == 0;

        IList<CarespaceFilterModel> _filters;

        /// <summary>
        /// Setting Filters also sets IsFilterActive. A non-null list with at least one entry makes
        /// it true, and null or an empty list makes it false. So wherever IsFilterActive is true,
        /// Filters can be read without a null check.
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
        public Action RefreshList;
        private bool _isFilterActive;

        public bool IsFilterActive
        {
            get => _isFilterActive;

            set
            {
                _isFilterActive = value;
                OnPropertyChanged(nameof(IsFilterActive));
            }
        }
        /// <summary>
        /// Chooses which channel types LoadFromStorage and the Add branch of the change handler let
        /// through. It is a plain property with no change notification, so changing it has no
        /// effect until LoadMessagesThreads runs again.
        /// </summary>
        public MessageCategory TabFilter { get; set; }

        private string _emptyListDisplayText;

        public string EmptyListDisplayText
        {
            get => _emptyListDisplayText;

            set
            {
                _emptyListDisplayText = value;
                OnPropertyChanged(nameof(EmptyListDisplayText));
            }
        }


        /// <summary>
        /// Starts with "Loading..." as the empty-list text until the first load finishes. The three
        /// event bus handlers and the OnChannelsChanged handler hooked up here are removed again in
        /// Dispose.
        /// </summary>
        public MessagesViewModel(EventBus eventBus, ChannelMenuManager channelMenuManager, ChannelManager channelManager, NetworkUserManager networkUserManager, SecurityContext securityContext, ChannelCommunicationService channelCommunicationService)
        {
            EmptyListDisplayText = "Loading...";

            _eventBus = eventBus;

            _channelCommunicationService = channelCommunicationService;

            _channelMenuManager = channelMenuManager;
            _channelManager = channelManager;
            _networkUserManager = networkUserManager;
            _securityContext = securityContext;
            _eventBus.Subscribe<PatientGroupRemoved>(Handler);
            _eventBus.Subscribe<ChannelCommunicationServiceStateChanged>(Handler);
            _eventBus.Subscribe<Display12HourClockChanged>(Handler);
            _channelMenuManager.OnChannelsChanged += _channelMenuManager_OnChannelsChanged;

            SetupPageEvents();

            // All is the default category, and LoadFromStorage maps it to its default branch,
            // which includes every channel type.
            TabFilter = MessageCategory.All;

            // An empty collection from the start gives bindings something to read and makes
            // ShowLoadingMessages true until a load fills it.
            Messages = new ObservableCollection<ThreadModel>();

        }

        /// <summary>
        /// Raising a change for Messages makes bound views re-read the thread list when the clock
        /// format setting changes.
        /// </summary>
        void Handler(Display12HourClockChanged evt)
        {
            OnPropertyChanged(nameof(Messages));

            lock (_messagesLock)
            {
                foreach (var message in Messages)
                {
                }
            }
        }

        void Handler(ChannelCommunicationServiceStateChanged evt)
        {
            // The banner shows only while the service is not Connected and its current activity is
            // preloading history or subscribing to PubNub. Each OnChannelsChanged event also
            // overwrites this value from IsCheckingMessages, so whichever runs last decides what
            // is shown.
            ShowConnectingMessage = _channelCommunicationService.State != ChannelCommunicationServiceStates.Connected && (_channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.PreloadingHistory || _channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.SubscribingToPubnub);
        }

        /// <summary>
        /// When the topmost modal page is a ChatView, that view is asked DisplayClose(evt), and a
        /// false result ends the handler with no alert. With no modal, or a different page on top,
        /// the handler goes straight to the alert check. The alert appears only when
        /// EffectedByUserId is set and differs from the signed-in user. A patient closed by the
        /// current user therefore produces no alert.
        /// </summary>
        async void Handler(PatientGroupRemoved evt)
        {
            if (Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.Count > 0)
            {
                var page = Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.LastOrDefault();

                if (page != null)
                {
                    if (page is Forms.Views.Threads.ChatView)
                    {
                        if (!((Forms.Views.Threads.ChatView)page).DisplayClose(evt))
                        {
                            return;
                        }
                    }
                }
            }

            if (evt.EffectedByUserId != null && evt.EffectedByUserId != _securityContext.UserId)
            {
                // The handle is looked up in the event's network. When it is null, the alert text
                // falls back to " an administrator".
                var effectedByUserHandle = _networkUserManager.GetUserHandle(evt.NetworkId, evt.EffectedByUserId);

                await ShowMessage("Patient closed", "Patient " + evt.PatientName + " was closed by " + (effectedByUserHandle ?? " an administrator"));
            }
        }

        /// <summary>
        /// IsBusy is the re-entry guard. A call made while another load is running returns at once
        /// and does not load, so the filter or tab state in effect is whatever the running load
        /// already read.
        /// </summary>
        public async Task LoadMessagesThreads()
        {
            if (IsBusy)
            {
                return;
            }
            try
            {
                IsBusy = true;
                // IsBusy is raised first so the view can show that a load is in progress.
                OnPropertyChanged(nameof(ShowLoadingMessages));
                // The channel scan and ThreadModel mapping run on the thread pool. The
                // continuation then replaces Messages.
                var list = await LoadFromStorage();
                // A null or empty result becomes an empty list, so the collection constructor
                // always gets a non-null source.
                if (list.IsNullOrEmpty())
                {
                    list = new List<ThreadModel>();
                }
                lock (_messagesLock)
                {
                    // The new collection is assigned under the same lock the change handler holds
                    // while it searches and edits Messages. The handler therefore works on either
                    // the old collection or the new one, never during the assignment.
                    Messages = new ObservableCollection<ThreadModel>(list);
                }

                // Yields once more before the finally block resets IsBusy.
                await Task.Yield();
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                SentrySdk.CaptureException(ex);
            }
            finally
            {
                // IsBusy is cleared even when the load failed. The empty-list text changes only
                // when the list is empty, and nothing in this class sets it back to "Loading..."
                // afterwards.
                IsBusy = false;
                if (Messages.Count() == 0)
                {
                    this.EmptyListDisplayText = "No threads found";
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and reads TabFilter, IsFilterActive and Filters from there.
        /// Patient keeps PatientGroupChannel, PrivateGroup keeps private and public groups,
        /// Person_to_person keeps PrivateMessageChannel, and any other value keeps every type.
        /// Every branch drops hidden channels and channels whose network has no entry in
        /// Carespaces. Each channel that is kept becomes a ThreadModel with its last message, the
        /// sender's handle, its carespace and a colour from CarespaceHelper.ThreadColor.
        /// </summary>
        private Task<List<ThreadModel>> LoadFromStorage()
        {
            return Task.Run(() =>
            {
                // The shared Carespaces field is rebuilt here on the background task, and the
                // filters below and ShowCreateItemMenu both use it.
                Carespaces = _channelMenuManager.Networks.ConvertAll(x =>
                   new CarespaceFilterModel(x)).ToList();

                List<ThreadModel> mappedList;
                switch (TabFilter)
                {
                    case MessageCategory.Patient:
                        {
                            // The last message is looked up twice per channel. When it is missing,
                            // the ?. passes a null sender id to GetUserHandle.
                            mappedList = _channelMenuManager.Channels.Where(x =>
                            x.ChannelType == typeof(PatientGroupChannel) && !x.IsHidden && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null).ToList().ConvertAll(x => new ThreadModel(x, _channelManager.GetChannelMessage(x.LastMessageId), _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
                             Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
                             CarespaceHelper.ThreadColor(Carespaces, x)));
                        }
                        break;
                    case MessageCategory.PrivateGroup:
                        {
                            mappedList = _channelMenuManager.Channels.Where(x =>
                            (x.ChannelType == typeof(PrivateGroupChannel) ||
                            x.ChannelType == typeof(PublicGroupChannel))
                            && !x.IsHidden && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null).ToList().ConvertAll(x => new ThreadModel(x, _channelManager.GetChannelMessage(x.LastMessageId), _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
                           Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
                           CarespaceHelper.ThreadColor(Carespaces, x)));
                        }
                        break;
                    case MessageCategory.Person_to_person:
                        {
                            mappedList = _channelMenuManager.Channels.Where(x =>
                            x.ChannelType == typeof(PrivateMessageChannel) &&
                            !x.IsHidden && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null).ToList().ConvertAll(x => new ThreadModel(x, _channelManager.GetChannelMessage(x.LastMessageId), _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
                            Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
                            CarespaceHelper.ThreadColor(Carespaces, x)));
                        }
                        break;
                    default:
                        {
                            mappedList = _channelMenuManager.Channels
                                .Where(x => !x.IsHidden && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null)
                                .ToList()
                                .ConvertAll(x =>
                                new ThreadModel(x, _channelManager.GetChannelMessage(x.LastMessageId), _networkUserManager.GetUserHandle(x.NetworkId, _channelManager.GetChannelMessage(x.LastMessageId)?.SenderUserId),
                             Carespaces.FirstOrDefault(y => y.Id == x.NetworkId),
                             CarespaceHelper.ThreadColor(Carespaces, x)));

                        }
                        break;
                }

                // With filters on, only threads whose carespace id is in Filters are kept. For
                // example, with Filters = [A] and threads A 10:00, B 11:00 and A 09:00, the result
                // is [A 10:00, A 09:00].
                if (IsFilterActive)
                {
                    return mappedList.Where(x => Filters.Any(carespace => x.Carespace.Id == carespace.Id)).OrderByDescending(x => x.Date).ToList();
                }

                // Newest first by Date, the same order AdjustCompare gives for later in-place
                // inserts and moves.
                return mappedList.OrderByDescending(x => x.Date).ToList();
            });
        }

        /// <summary>
        /// Acts only when ReviewAppService.ShowReview is set. Accepting the prompt requests a store
        /// review, and declining calls UpdateReviewDate instead.
        /// </summary>
        public async Task CheckToShowReviewToastAsync()
        {

            if (ReviewAppService.ShowReview)
            {
                if (await ShowConfirmationToast("Would you like to review our app?"))
                {
                    ReviewAppService.RequestReview();
                }
                else
                {
                    ReviewAppService.UpdateReviewDate();
                }
            }
        }

        /// <summary>
        /// A thread without a ServerChannelId gets one from the channel menu before the chat opens.
        /// The value is written onto the ThreadModel itself, so later opens of the same thread skip
        /// the lookup. The second ChatView argument is true only for patient threads.
        /// </summary>
        public async void OnSelectedMessage(ThreadModel threadModel)
        {
            if (string.IsNullOrEmpty(threadModel.ServerChannelId))
            {
                var channelModel = _channelMenuManager.GetChannelById(threadModel.ChannelId, true);
                threadModel.ServerChannelId = channelModel.ServerChannelId;
            }

            await NavigationService.NavigateModallyToAsync(new Lanveria.Forms.Views.Threads.ChatView(threadModel, threadModel.MessageCategory == MessageCategory.Patient, ""), true);
        }

        /// <summary>
        /// "Private Message" is always offered. The group and patient entries are added when at
        /// least one network in Carespaces has a security-context entry that grants
        /// OpenPrivateGroup or OpenPatientGroup with HasPermission set. Networks missing from the
        /// security context are skipped, and once a flag is true it is not checked again for the
        /// remaining networks.
        /// </summary>
        async Task ShowCreateItemMenu()
        {
            var options = new List<ThreadMenuModel>();

            options.Add(new ThreadMenuModel()
            {
                MenuIcon = "\uF368",
                Name = "Private Message",
                Command = PrivateMessageCommand
            });

            var privateGroupPrivilages = false;
            var patientThreadPrivilages = false;
            if (!Carespaces.IsNullOrEmpty())
            {
                foreach (var carespace in Carespaces)
                {
                    var networkContext = _securityContext.Networks.FirstOrDefault(n => n.NetworkId == carespace.Id);

                    if (networkContext.IsNull())
                    {
                        continue;
                    }

                    if (!privateGroupPrivilages)
                    {
                        privateGroupPrivilages = networkContext.Permissions.Any(n => n.Permission == NetworkPermissions.OpenPrivateGroup && n.HasPermission);
                    }
                    if (!patientThreadPrivilages)
                    {
                        patientThreadPrivilages = networkContext.Permissions.Any(n => n.Permission == NetworkPermissions.OpenPatientGroup && n.HasPermission);
                    }
                }
            }

            if (privateGroupPrivilages)
            {
                options.Add(new ThreadMenuModel()
                {
                    MenuIcon = "\uF848",
                    Name = "Private Group",
                    Command = PrivateGroupCreateCommand
                });
            }


            if (patientThreadPrivilages)
            {
                options.Add(new ThreadMenuModel()
                {
                    MenuIcon = "\uF2E3",
                    Name = "Patient Thread",
                    Command = PatientCreateCommand
                });
            }

            // The options are handed to ChatMenuView, and each entry's command runs when it is
            // chosen there.
            await NavigationService.NavigateModallyToAsync(new Forms.Views.Threads.ChatMenuView(options, "Start a Conversation"), true);
        }

        /// <summary>
        /// The disposed flag makes repeat calls do nothing. Handlers are removed only when
        /// disposing is true, and the flag is set in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                _eventBus.Unsubscribe<PatientGroupRemoved>(Handler);
                _eventBus.Unsubscribe<ChannelCommunicationServiceStateChanged>(Handler);
                _eventBus.Unsubscribe<Display12HourClockChanged>(Handler);
                _channelMenuManager.OnChannelsChanged -= _channelMenuManager_OnChannelsChanged;
            }

            disposed = true;
        }

        /// <summary>
        /// Each read of this property creates a new command, and its string parameter is ignored.
        /// It clears the filters and reloads, then sends "removefilterselected" with this instance
        /// as sender. The subscriptions in SetupPageEvents listen only for CareViewModel and
        /// HomeViewModel senders, so this instance does not receive its own message.
        /// </summary>
        public ICommand RemoveFilterCommand
        {
            get
            {
                return new Command<string>(async nothing =>
                     {
                         Filters = null;
                         await LoadMessagesThreads();

                         MessagingCenter.Send(this, "removefilterselected");
                     });
            }
        }

        /// <summary>
        /// Opens the filter picker with a freshly built list of all carespaces and a copy of the
        /// current Filters, or null when none are set. The key "messagefilterselected" matches the
        /// subscription in SetupPageEvents, and the picker's selection comes back through that
        /// message.
        /// </summary>
        public ICommand FilterCarespaceCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    var filterSelectedKey = "messagefilterselected";
                    var carespaces = _channelMenuManager.Networks.ConvertAll(x =>
                   new CarespaceFilterModel(x)).ToList();

                    var filters = Filters?.ToList();

                    return NavigationService.NavigateModallyToAsync(new FilterCarespaceView(filterSelectedKey, carespaces, filters), true);
                });
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return NavigationService.NavigateModallyToAsync(new SearchApplicationView(), true);
                });
            }
        }

        public ICommand NewMenuCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return ShowCreateItemMenu();
                });
            }
        }

        public ICommand BackCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return GoBack();
                });
            }
        }

        /// <summary>
        /// The three create commands open their views through NavigateModallyOffHomeStackAsync,
        /// unlike the search and filter commands, which use NavigateModallyToAsync.
        /// </summary>
        public ICommand PatientCreateCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return NavigationService.NavigateModallyOffHomeStackAsync(new PatientCaseCreateView(), true);
                });
            }
        }

        public ICommand PrivateMessageCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return NavigationService.NavigateModallyOffHomeStackAsync(new PrivateMessageView(), true);
                });
            }
        }

        public ICommand PrivateGroupCreateCommand
        {
            get
            {
                return new AsyncCommand(context =>
                {
                    return NavigationService.NavigateModallyOffHomeStackAsync(new PrivateGroupCreateView(), true);
                });
            }
        }

        /// <summary>
        /// Each subscription sets Filters before reloading because LoadFromStorage reads
        /// IsFilterActive and Filters while it builds the list. A selection from
        /// FilterCarespaceViewModel applies the chosen list. A removal broadcast from CareViewModel
        /// or HomeViewModel clears the list.
        /// </summary>
        void SetupPageEvents()
        {
            MessagingCenter.Subscribe<FilterCarespaceViewModel, List<CarespaceFilterModel>>(this, "messagefilterselected", async (sender, args) =>
             {
                 Filters = args;
                 await LoadMessagesThreads();
             });

            MessagingCenter.Subscribe<CareViewModel>(this, "removefilterselected", async (sender) =>
            {
                Filters = null;
                await LoadMessagesThreads();
            });
            MessagingCenter.Subscribe<HomeViewModel>(this, "removefilterselected", async (sender) =>
            {
                Filters = null;
                await LoadMessagesThreads();
            });
        }

        /// <summary>
        /// Handles the changes in order, each under _messagesLock, looking up the thread by
        /// ChannelId. The lock is not held across the awaits. After a change that touched the list,
        /// the handler waits 100 ms before the next one. Because triggerdelay is never reset inside
        /// the loop, once one change sets it, every later change that reaches a delay check also
        /// waits. Because the handler is async void, its own catch block is the only handling for
        /// its errors.
        /// </summary>
        async void _channelMenuManager_OnChannelsChanged(ChannelMenuManager.ChannelsChangedEventArgs args)
        {
            string currentChannelChange = string.Empty;
            try
            {
                var triggerdelay = false;
                // The banner follows the menu manager's checking state on every change event.
                ShowConnectingMessage = _channelMenuManager.IsCheckingMessages;
                foreach (var channelChange in args.Changes)
                {
                    // Remembered so the catch block can log which operation was being processed.
                    currentChannelChange = channelChange.Operation.AsString();

                    switch (channelChange.Operation)
                    {
                        // A removed channel drops its thread if the thread is present, and does
                        // nothing otherwise.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Remove:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    MessagesRemove(message);
                                    triggerdelay = true;
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // When the thread already exists, only its ServerChannelId is refreshed. A
                        // new thread is shown only if it passes the carespace filter and the tab's
                        // type rule, and Chat also excludes patient groups. For example, with
                        // TabFilter Patient a new PrivateMessageChannel sets showMessage false and
                        // is not added.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Add:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message == null)
                                {
                                    var showMessage = true;

                                    if (IsFilterActive && Filters.FirstOrDefault(x => x.Id == channelChange.Channel.NetworkId) == null)
                                    {
                                        showMessage = false;
                                    };

                                    if (TabFilter == MessageCategory.Chat && channelChange.Channel.ChannelType == typeof(PatientGroupChannel))
                                    {
                                        showMessage = false;
                                    }

                                    if (TabFilter == MessageCategory.Patient && channelChange.Channel.ChannelType != typeof(PatientGroupChannel))
                                    {
                                        showMessage = false;
                                    }

                                    if (TabFilter == MessageCategory.PrivateGroup && channelChange.Channel.ChannelType != typeof(PrivateGroupChannel) && channelChange.Channel.ChannelType != typeof(PublicGroupChannel))
                                    {
                                        showMessage = false;
                                    }

                                    if (TabFilter == MessageCategory.Person_to_person && channelChange.Channel.ChannelType != typeof(PrivateMessageChannel))
                                    {
                                        showMessage = false;
                                    }

                                    if (showMessage)
                                    {
                                        // This local list shadows the Carespaces field and leaves
                                        // the field untouched.
                                        var Carespaces = _channelMenuManager.Networks.ConvertAll(x =>
                                   new CarespaceFilterModel(x)).ToList();

                                        // Inserted in date order through AdjustCompare, so a new
                                        // thread lands at its newest-first position.
                                        MessagesAddSorted(channelChange, Carespaces);
                                        triggerdelay = true;
                                    }
                                }
                                else
                                {
                                    message.ServerChannelId = channelChange.Channel.ServerChannelId;
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // Copies the flag and sets Flagged only for High priority. Nothing moves
                        // in the list, so this case has no delay check.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.FlagUpdate:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    message.Flag = channelChange.Channel.Flag;
                                    message.Flagged = channelChange.Channel.Flag == PatientCasePriorityFlags.High;
                                }
                            }
                            break;
                        // Refreshes the existing thread from the event's channel, then moves it to
                        // its date position. The colour is the carespace's colour when more than
                        // one carespace exists. Otherwise it is an HSL colour derived from the
                        // channel header with 0.6 and 0.6.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.MessageUpdate:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    var carespaces = _channelMenuManager.Networks.ConvertAll(x =>
                                       new CarespaceFilterModel(x)).ToList();
                                    message.UpdateDetails(channelChange.Channel, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId), _networkUserManager.GetUserHandle(channelChange.Channel.NetworkId, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId)?.SenderUserId),
                                     carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId),
                                     carespaces.Count > 1 ? carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId).CareSpaceColor : ColorHelper.StringToHslColor(channelChange.Channel.ChannelHeader, 0.6, 0.6));

                                    MoveItemSorted(Messages, message, AdjustCompare);

                                    triggerdelay = true;
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // Prefers the current menu entry from _channelMenuManager.Channels and
                        // falls back to the event's channel when no entry exists. The thread is
                        // then moved to its date position.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Update:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    var carespaces = _channelMenuManager.Networks.ConvertAll(x =>
                               new CarespaceFilterModel(x)).ToList();
                                    var channelMenu = _channelMenuManager.Channels.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);
                                    if (channelMenu != null)
                                    {
                                        message.UpdateDetails(channelMenu, _channelManager.GetChannelMessage(channelMenu.LastMessageId), _networkUserManager.GetUserHandle(channelMenu.NetworkId, _channelManager.GetChannelMessage(channelMenu.LastMessageId)?.SenderUserId),
                                     carespaces.FirstOrDefault(y => y.Id == channelMenu.NetworkId),
                                     carespaces.Count > 1 ? carespaces.FirstOrDefault(y => y.Id == channelMenu.NetworkId).CareSpaceColor : ColorHelper.StringToHslColor(channelMenu.ChannelHeader, 0.6, 0.6));

                                    }
                                    else
                                    {
                                        message.UpdateDetails(channelChange.Channel, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId), _networkUserManager.GetUserHandle(channelChange.Channel.NetworkId, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId)?.SenderUserId),
                                     carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId),
                                     carespaces.Count > 1 ? carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId).CareSpaceColor : ColorHelper.StringToHslColor(channelChange.Channel.ChannelHeader, 0.6, 0.6));

                                    }

                                    MoveItemSorted(Messages, message, AdjustCompare);

                                    triggerdelay = true;
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // Hidden channels leave the list in the same way as removed ones.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Hidden:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    MessagesRemove(message);
                                    triggerdelay = true;
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // The unread count is read from the menu's current channel state rather
                        // than from the event payload. It is left unchanged when that lookup
                        // returns null.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.ReadStatusUpdated:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    var channel = _channelMenuManager.GetChannelById(message.ChannelId, false);

                                    if (channel != null)
                                    {
                                        message.UnreadMessagesCount = channel.UnReadMessageCount;
                                        triggerdelay = true;
                                    }
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                        // The mute state also comes from the menu's current channel state, not
                        // from the event payload.
                        case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.MuteStatusUpdated:
                            lock (_messagesLock)
                            {
                                var message = Messages.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);

                                if (message != null)
                                {
                                    var channel = _channelMenuManager.GetChannelById(message.ChannelId, false);

                                    if (channel != null)
                                    {
                                        message.IsMuted = channel.IsMuted;
                                        triggerdelay = true;
                                    }
                                }
                            }
                            if (triggerdelay)
                            {
                                await Task.Delay(100);
                            }
                            break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the name of the operation that failed. The changes after it in this event
                // are not processed.
                LogManager.Error(currentChannelChange, ex);

                SentrySdk.CaptureException(ex);
            }
        }

        /// <summary>
        /// The target index is one past the last item that sorts before newItem. With
        /// AdjustCompare, those are the items dated later than newItem. When no item qualifies,
        /// LastOrDefault gives default, IndexOf returns -1, and the target becomes 0, the top of
        /// the list. Items with an equal date do not count, so the moved item goes ahead of them.
        /// Because 1 is added, newindex is at least 0, so the early return here happens only when
        /// newItem is not in the list.
        /// </summary>
        public bool MoveItemSorted<T>(ObservableCollection<T> list, T newItem, Func<T, T, int> comparer)
        {
            var oldindex = list.IndexOf(newItem);
            var newindex = list.IndexOf(list.LastOrDefault(item => comparer(item, newItem) < 0)) + 1;
            if (oldindex == -1 || newindex == -1)
            {
                return false;
            }
            // Removing the item from its old slot shifts every later index down by one. For
            // example, with [12:00→10:30, 11:00, 10:00], only 11:00 sorts earlier, so the target
            // is 2, which becomes 1, and Move(0,1) gives [11:00, 10:30, 10:00]. In a second
            // example, with [12:00, 11:00, 10:00→11:30], the target is 1, which is below the old
            // index of 2, and Move(2,1) gives [12:00, 11:30, 11:00].
            if (newindex > oldindex)
            {
                newindex--;
            }
            if (oldindex == newindex)
            {
                return false;
            }
            try
            {
                if (newindex > list.Count)
                {
                    newindex = list.Count;
                }

                UpdateItemPositionInList(list, oldindex, newindex);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
            // A change for Messages is raised only after a move was actually made or queued.
            OnPropertyChanged("Messages");
            return true;
        }

        /// <summary>
        /// On UWP the move and ScrollToTop are posted to the main thread. They run after this
        /// method returns, outside the caller's lock and try block, using the indexes computed
        /// beforehand. ScrollToTop is invoked without a null check, so the view must set it before
        /// this runs on UWP.
        /// </summary>
        private void UpdateItemPositionInList<T>(ObservableCollection<T> list, int oldindex, int newindex)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                Device.BeginInvokeOnMainThread(() =>
                  {
                      list.Move(oldindex, newindex);
                      ScrollToTop.Invoke();
                  });

                return;
            }
            list.Move(oldindex, newindex);
        }

        /// <summary>
        /// Set by the view. This class invokes it only on UWP, after a posted move or insert.
        /// </summary>
        public Action ScrollToTop;
        /// <summary>
        /// Builds the ThreadModel with the same colour rule as the update cases and inserts it with
        /// AdjustCompare so the list stays newest first. On UWP the insert and ScrollToTop are
        /// posted to the main thread instead of running inline. The parameter named Carespaces
        /// shadows the field.
        /// </summary>
        void MessagesAddSorted(ChannelMenuManager.ChannelsChangedEventArgs.ChannelChange channelChange, List<CarespaceFilterModel> Carespaces)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                Device.BeginInvokeOnMainThread(() =>
                  {
                      Messages.AddSorted(new ThreadModel(channelChange.Channel, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId), _networkUserManager.GetUserHandle(channelChange.Channel.NetworkId,
                                          _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId)?.SenderUserId),
                                                  Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId),
                                                   Carespaces.Count > 1 ? Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId).CareSpaceColor : ColorHelper.StringToHslColor(channelChange.Channel.ChannelHeader, 0.6, 0.6)), AdjustCompare);

                      ScrollToTop.Invoke();

                  });
                return;
            }

            Messages.AddSorted(new ThreadModel(channelChange.Channel, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId), _networkUserManager.GetUserHandle(channelChange.Channel.NetworkId, _channelManager.GetChannelMessage(channelChange.Channel.LastMessageId)?.SenderUserId),
                                                  Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId),
                                                   Carespaces.Count > 1 ? Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId).CareSpaceColor : ColorHelper.StringToHslColor(channelChange.Channel.ChannelHeader, 0.6, 0.6)), AdjustCompare);
        }

        /// <summary>
        /// On UWP the removal is posted to the main thread, so the thread is still in Messages when
        /// this returns.
        /// </summary>
        void MessagesRemove(ThreadModel channel)
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                Device.BeginInvokeOnMainThread(() =>
                  {
                      Messages.Remove(channel);
                  });
                return;
            }
            Messages.Remove(channel);
        }

        /// <summary>
        /// The arguments are compared in reverse order, which gives descending dates. For example,
        /// arg1 at 12:00 and arg2 at 11:00 make DateTime.Compare(11:00, 12:00) negative, so the
        /// 12:00 thread sorts first.
        /// </summary>
        int AdjustCompare(ThreadModel arg1, ThreadModel arg2)
        {
            return DateTime.Compare(arg2.Date, arg1.Date);
        }

    }
}

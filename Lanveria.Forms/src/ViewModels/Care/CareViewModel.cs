/*
 * Builds and maintains the list of patient-case threads shown on the care screen, taken from the
 * channel menu manager's patient-group channels. LoadCareThreads rebuilds the whole list on a
 * background task, narrowed by the tab (every patient group, or only high-priority flagged ones)
 * and by the optional carespace filters, then sorted by thread name. After that, channel-change
 * events patch the same collection in place using the same visibility rules, so the list stays
 * current without a reload. Filter changes arrive as MessagingCenter messages and trigger a fresh
 * load. Selecting a thread opens its patient-case details, and connection-state events toggle a
 * connecting banner. The carespace list captured during loading also decides which options the
 * "start a conversation" menu offers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.PrivateGroups;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Forms.ViewModels.Home;
using Lanveria.Forms.ViewModels.Messages;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.Communication;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Care
{
    public class CareViewModel : BaseViewModel
    {
        private readonly EventBus _eventBus;
        /// <summary>
        /// Supplies the networks and channels that every thread is built from, and raises
        /// OnChannelsChanged, which drives the incremental updates below.
        /// </summary>
        private readonly ChannelMenuManager _channelMenuManager;
        /// <summary>
        /// Per-network permissions read here decide which create options ShowCreateItemMenu offers.
        /// </summary>
        private readonly SecurityContext _securityContext;
        private readonly ChannelCommunicationService _channelCommunicationService;
        /// <summary>
        /// Used only to fetch the PatientGroupChannel for a selected thread when its patient case
        /// is built.
        /// </summary>
        protected readonly PatientGroupChannelRepository _patientGroupChannelRepository;

        /// <summary>
        /// Reassigned on each LoadFromStorage run from the background task. It is null until the
        /// first load, so a create menu opened before then offers only Private Message.
        /// </summary>
        private List<CarespaceFilterModel> Carespaces;

        private bool _showConnectingMessage;


        /// <summary>
        /// Set only by Handler, from the communication service's state and current activity.
        /// </summary>
        public bool ShowConnectingMessage
        {
            get => _showConnectingMessage;
            protected set
            {
                _showConnectingMessage = value;
                OnPropertyChanged(nameof(ShowConnectingMessage));
            }
        }


        private ObservableCollection<ThreadModel> _threads;
        /// <summary>
        /// Replacing the collection also notifies ShowLoadingMessage, because that value is derived
        /// from the collection's count.
        /// </summary>
        public ObservableCollection<ThreadModel> ThreadLists
        {
            get => _threads;
            set
            {
                _threads = value;
                OnPropertyChanged("ThreadLists");
                OnPropertyChanged("ShowLoadingMessage");
            }
        }

        bool _casesLoaded;
        public bool CasesLoaded
        {
            get => _casesLoaded;
            set
            {
                _casesLoaded = value;
                OnPropertyChanged(nameof(CasesLoaded));
            }
        }


        /// <summary>
        /// True whenever the list is empty, including after a load that found no patients, not only
        /// while loading.
        /// </summary>
        public bool ShowLoadingMessage => ThreadLists.Count == 0;

        /// <summary>
        /// Held only while LoadCareThreads swaps in the newly built collection.
        /// </summary>
        private object _threadsLock = new object();


        private IList<CarespaceFilterModel> _carefilters;
        /// <summary>
        /// Setting filters also derives IsFilterActive. Null or an empty list gives false, and one
        /// or more carespaces gives true, so assigning null is how the remove-filter paths clear
        /// filtering.
        /// </summary>
        public IList<CarespaceFilterModel> CareFilters
        {
            get => _carefilters;
            set
            {
                _carefilters = value;
                if (value.IsNotNull() && value.Count > 0)
                {
                    IsFilterActive = true;
                }
                else
                {
                    IsFilterActive = false;
                }

                OnPropertyChanged("CareFilters");
            }
        }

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
        /// When this is All, every matching patient group is loaded. LoadFromStorage treats any
        /// other value as "high-priority flags only", while the change handler checks for
        /// FlaggedCare specifically.
        /// </summary>
        public MessageCategory TabFilter { get; set; }

        /// <summary>
        /// The getter always returns null. Each assignment of a thread starts navigation, and the
        /// following notification reports null back to the bound view.
        /// </summary>
        public ThreadModel SelectedMessage
        {
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    OnSelectedMessage(value);
                }
                OnPropertyChanged(nameof(SelectedMessage));
            }
        }

        string _emptyListDisplayText;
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
        /// The "Loading..." text set first is replaced only when a load finishes with an empty
        /// list.
        /// </summary>
        public CareViewModel(
            EventBus eventBus,
            ChannelMenuManager channelMenuManager,
            SecurityContext securityContext,
            PatientGroupChannelRepository patientGroupChannelRepository,
            ChannelCommunicationService channelCommunicationService)
        {
            EmptyListDisplayText = "Loading...";

            _eventBus = eventBus;
            _channelMenuManager = channelMenuManager;
            _securityContext = securityContext;
            _channelCommunicationService = channelCommunicationService;
            _patientGroupChannelRepository = patientGroupChannelRepository;

            // The handler reads the service's current state rather than the event payload.
            _eventBus.Subscribe<ChannelCommunicationServiceStateChanged>(Handler);

            SetupPageEvents();

            TabFilter = MessageCategory.All;
            ThreadLists = new ObservableCollection<ThreadModel>();
        }

        /// <summary>
        /// Only marks the instance as disposed, and a repeated call returns at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        #region Handlers

        /// <summary>
        /// The banner shows only when the service is not connected and is preloading history or
        /// subscribing to PubNub. For example, when it is disconnected and idle, the banner is
        /// hidden.
        /// </summary>
        private void Handler(ChannelCommunicationServiceStateChanged evt)
        {
            ShowConnectingMessage = _channelCommunicationService.State !=  ChannelCommunicationServiceStates.Connected && (
                _channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.PreloadingHistory
                || _channelCommunicationService.CurrentActivity == ChannelCommunicationServiceActivities.SubscribingToPubnub
                );
        }

        #endregion

        /// <summary>
        /// Loads the care threads from the channels held in storage, so that
        /// changes to offline channels are reflected in the list. New channels
        /// are handled explicitly when the channels change.
        /// </summary>
        public async Task LoadCareThreads()
        {
            // A call made while a load is running returns immediately, so loads never overlap.
            if (IsBusy)
            {
                return;
            }

            try
            {
                // Notifies the loading indicator before any work starts, so bound views re-read
                // it.
                OnPropertyChanged(nameof(ShowLoadingMessage));
                IsBusy = true;

                // Runs on the thread pool. See LoadFromStorage for the selection and ordering
                // rules.
                List<ThreadModel> models = await LoadFromStorage();

                // A null result is turned into an empty list so the collection constructor always
                // receives a sequence.
                if (models.IsNullOrEmpty())
                {
                    models = new List<ThreadModel>();
                }

                lock (_threadsLock)
                {
                    // The whole collection is replaced rather than edited item by item, so
                    // bindings see a single property change.
                    ThreadLists = new ObservableCollection<ThreadModel>(models);
                }

                // Set after the first successful load and never cleared in this class.
                CasesLoaded = true;

                await Task.Yield();

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown. The finally block still clears IsBusy so
                // later loads can run.
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                IsBusy = false;

                // The empty-list text changes only when nothing is shown. Otherwise the previous
                // text remains.
                if (ThreadLists.Count == 0)
                {
                    EmptyListDisplayText = "No patients found for this carespace";

                }
            }
        }

        /// <summary>
        /// Builds ThreadModels from the in-memory channel list inside Task.Run. Each kept channel
        /// must be a PatientGroupChannel whose NetworkId matches a known carespace, and it is given
        /// that carespace and a colour from CarespaceHelper. The result is then optionally narrowed
        /// by CareFilters and ordered by ThreadName with the default culture-aware comparison, the
        /// same one DoCompare uses for later inserts.
        /// </summary>
        private Task<List<ThreadModel>> LoadFromStorage()
        {
            return Task.Run(() =>
            {
                // A fresh snapshot of all networks, stored in the shared field for
                // ShowCreateItemMenu.
                Carespaces = _channelMenuManager.Networks
                    .ConvertAll(x => new CarespaceFilterModel(x))
                    .ToList();

                List<ThreadModel> threads;

                // Example: take channel A, a patient group in known network 1, channel B, a
                // patient group in unknown network 9, and channel C, another channel type. Only A
                // becomes a thread.
                if (TabFilter == MessageCategory.All)
                {
                    threads = _channelMenuManager.Channels
                                    .Where(x => x.ChannelType == typeof(PatientGroupChannel)
                                    && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null)
                                    .ToList()
                                    .ConvertAll(x => new ThreadModel(x,
                                    Carespaces.FirstOrDefault(y => y.Id == x.NetworkId), true,
                                    CarespaceHelper.ThreadColor(Carespaces, x)));
                }
                else
                {
                    // Same selection as above, except the channel's Flag must also be High.
                    threads = _channelMenuManager.Channels
                                  .Where(x => x.ChannelType == typeof(PatientGroupChannel)
                                  && x.Flag == PatientCasePriorityFlags.High
                                  && Carespaces.FirstOrDefault(y => y.Id == x.NetworkId) != null)
                                  .ToList()
                                  .ConvertAll(x => new ThreadModel(x,
                                  Carespaces.FirstOrDefault(y => y.Id == x.NetworkId), true,
                                  CarespaceHelper.ThreadColor(Carespaces, x)));
                }

                // The filter is read when the background task runs, not when LoadCareThreads was
                // called.
                if (IsFilterActive)
                {
                    // Keeps threads whose carespace Id appears in any selected filter. For
                    // example, filters {1, 3} keep threads from networks 1 and 3.
                    return threads
                        .Where(x => CareFilters.Any(carespace => x.Carespace.Id == carespace.Id))
                        .OrderBy(x => x.ThreadName)
                        .ToList();
                }
                else
                {
                    return threads
                        .OrderBy(x => x.ThreadName)
                        .ToList();
                }
            });
        }

        /// <summary>
        /// Runs as async void from the SelectedMessage setter. Exceptions are reported to Sentry
        /// instead of propagating, and the loading overlay is hidden in finally whether or not
        /// navigation succeeds.
        /// </summary>
        private async void OnSelectedMessage(ThreadModel threadModel)
        {
            try
            {
                await ShowLoading(false);

                // Threads built without a server channel id get it filled in from the channel menu
                // manager before the details view is opened.
                if (string.IsNullOrEmpty(threadModel.ServerChannelId))
                {
                    ChannelMenuChannelModel ch = _channelMenuManager.GetChannelById(threadModel.ChannelId, true);
                    threadModel.ServerChannelId = ch.ServerChannelId;
                }

                // Completes synchronously. It attaches the repository's PatientGroupChannel for
                // the thread's ChannelId to a PatientCaseModel.
                PatientCaseModel patientCaseModel = await LoadPatientCase(threadModel);

                await NavigationService.NavigateModallyToAsync(
                    new PatientCaseDetailsView(threadModel, patientCaseModel), true);

            }
            catch (Exception e)
            {
                Sentry.SentrySdk.CaptureException(e);
            }
            finally
            {
                await HideLoading();
            }
        }

        /// <summary>
        /// Looks up the channel by the thread's local ChannelId and attaches it to a patient-case
        /// model through SetChannel.
        /// </summary>
        private async Task<PatientCaseModel> LoadPatientCase(ThreadModel threadModel)
        {
            PatientCaseModel patientCase = new PatientCaseModel();

            PatientGroupChannel channel = _patientGroupChannelRepository.GetById(threadModel.ChannelId);

            if(patientCase == null)
            {
                patientCase = new PatientCaseModel(channel);
            }
            else
            {
                patientCase.SetChannel(channel);
            }

            return patientCase;
        }

        /// <summary>
        /// Private Message is always offered. Private Group and Patient Thread are added only if at
        /// least one carespace network in the security context grants OpenPrivateGroup or
        /// OpenPatientGroup with HasPermission set. For example, if network 1 grants only the first
        /// and network 2 only the second, both items appear.
        /// </summary>
        private async Task ShowCreateItemMenu()
        {
            List<ThreadMenuModel> items = new List<ThreadMenuModel>();

            items.Add(new ThreadMenuModel
            {
                MenuIcon  = "\uF368",
                Name = "Private Message",
                Command = PrivateMessageCommand,
            });

            bool createPrivateGroup = false;
            bool createPatientGroup = false;

            // Carespaces comes from the last LoadFromStorage run.
            if (!Carespaces.IsNullOrEmpty())
            {
                foreach (CarespaceFilterModel carespace in Carespaces)
                {
                    SecurityContext.NetworkContext networkContext = _securityContext.Networks.FirstOrDefault(n => n.NetworkId == carespace.Id);
                    // Carespaces with no matching network context contribute no permissions.
                    if (networkContext.IsNull())
                    {
                        continue;
                    }

                    // Once a flag is true, later networks are no longer checked for it.
                    if (!createPrivateGroup)
                    {
                        createPrivateGroup = networkContext.Permissions.Any(n => n.Permission == Mobile.Mothership.Domain.Security.NetworkPermissions.OpenPrivateGroup && n.HasPermission);
                    }

                    if (!createPatientGroup)
                    {
                        createPatientGroup = networkContext.Permissions.Any(n => n.Permission == Mobile.Mothership.Domain.Security.NetworkPermissions.OpenPatientGroup && n.HasPermission);
                    }
                }
            }

            if (createPrivateGroup)
            {
                items.Add(new ThreadMenuModel
                {
                    MenuIcon = "\uF848",
                    Name = "Private Group",
                    Command = PrivateGroupCreateCommand,
                });
            }

            if (createPatientGroup)
            {
                items.Add(new ThreadMenuModel
                {
                    MenuIcon = "\uF2E3",
                    Name = "Patient Thread",
                    Command = PatientCreateCommand
                });
            }

            await NavigationService.NavigateModallyToAsync(new ChatMenuView(items, "Start a Conversation"), true);
        }

        /// <summary>
        /// Clears filters, reloads, then broadcasts "removefilterselected" as CareViewModel. This
        /// class subscribes to that message only from MessagesViewModel and HomeViewModel, so it
        /// does not handle its own broadcast.
        /// </summary>
        public ICommand RemoveFilterCommand => new Command<string>(async (nothing) => 
        {
            CareFilters = null;
            await LoadCareThreads();
            MessagingCenter.Send<CareViewModel>(this, "removefilterselected");
        });

        /// <summary>
        /// Opens the filter picker with every network and a copy of the current filters (null when
        /// none). The message name it is given matches the FilterCarespaceViewModel subscription in
        /// SetupPageEvents, which applies the result.
        /// </summary>
        public ICommand FilterCarespaceCommand => new AsyncCommand(_ =>
        {
            string msg = "messagefilterselected";

            List<CarespaceFilterModel> carespaces = _channelMenuManager.Networks
                                    .ConvertAll(x => new CarespaceFilterModel(x)).ToList();


            return NavigationService.NavigateModallyToAsync(new FilterCarespaceView(msg, carespaces,
                                     CareFilters?.ToList()), true);
        });

        public ICommand SearchCommand => new AsyncCommand(_ =>
        {
            return NavigationService.NavigateModallyToAsync(new SearchApplicationView(), true);
        });

        public ICommand NewMenuCommand => new AsyncCommand(_ => ShowCreateItemMenu());

        /// <summary>
        /// The create commands open their views modally off the home stack. Two of them are handed
        /// to the create menu.
        /// </summary>
        public ICommand PatientCreateCommand => new AsyncCommand(_ =>
        {
            return NavigationService.NavigateModallyOffHomeStackAsync(new PatientCaseCreateView(), true);
        });

        public ICommand PrivateGroupCreateCommand => new AsyncCommand(_ =>
        {
            return NavigationService.NavigateModallyOffHomeStackAsync(new PrivateGroupCreateView(), true);
        });

        public ICommand PrivateMessageCommand => new AsyncCommand(_ =>
        {
            return NavigationService.NavigateModallyOffHomeStackAsync(new PrivateMessageView(), true);
        });

        /// <summary>
        /// Hooks channel changes and three MessagingCenter messages. Each message handler reassigns
        /// CareFilters, which updates IsFilterActive, and then reloads.
        /// </summary>
        void SetupPageEvents()
        {
            _channelMenuManager.OnChannelsChanged += _channelMenuManager_OnChannelsChanged;

            MessagingCenter.Subscribe<FilterCarespaceViewModel, List<CarespaceFilterModel>>(this, "messagefilterselected", async (sender, args) =>
            {
                // An empty list from the picker turns filtering off, just like null.
                CareFilters = args;

                await LoadCareThreads();

            }, null);

            MessagingCenter.Subscribe<MessagesViewModel>(this, "removefilterselected", async (MessagesViewModel sender) =>
            {
                CareFilters = null;
                await LoadCareThreads();

            }, null);


            MessagingCenter.Subscribe<HomeViewModel>(this, "removefilterselected", async (HomeViewModel sender) =>
            {
                CareFilters = null;
                await LoadCareThreads();

            }, null);



        }

        /// <summary>
        /// Applies each change in order without a full reload, using the same visibility rules as
        /// LoadFromStorage. Delete removes the thread if it is shown. Create either refreshes the
        /// server channel id of a thread already shown or inserts a new one if it passes the
        /// filters. Flag updates, removes or inserts depending on the tab. Update re-inserts the
        /// thread so its position follows its current name.
        /// </summary>
        private void _channelMenuManager_OnChannelsChanged(ChannelMenuManager.ChannelsChangedEventArgs args)
        {
            foreach (ChannelMenuManager.ChannelsChangedEventArgs.ChannelChange channelChange in args.Changes)
            {
                switch (channelChange.Operation)
                {
                    case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Delete:
                        ThreadModel deleted = ThreadLists.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);
                        if (deleted != null)
                        {
                            RemoveCarespace(deleted);
                        }
                        break;

                    case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Create:
                        ThreadModel created = ThreadLists.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);
                        if (created == null)
                        {
                            bool addchannel = true;

                            if (IsFilterActive)
                            {
                                // Example: with filters {network 1}, a new channel in network 2 is
                                // not added.
                                if (CareFilters.FirstOrDefault(x => x.Id == channelChange.Channel.NetworkId) == null)
                                {
                                    addchannel = false;
                                }
                            }

                            if (TabFilter == MessageCategory.FlaggedCare && channelChange.Channel.Flag != PatientCasePriorityFlags.High)
                            {
                                addchannel = false;
                            }

                            if (addchannel)
                            {
                                // This local snapshot hides the field of the same name, so the
                                // field is not changed here.
                                List<CarespaceFilterModel> Carespaces = _channelMenuManager.Networks
                                 .ConvertAll(x => new CarespaceFilterModel(x)).ToList();

                                ThreadModel added = new ThreadModel(channelChange.Channel, Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId), true, CarespaceHelper.ThreadColor(Carespaces, channelChange.Channel));
                                CarespaceAddSorted(added);
                            }
                        }
                        else
                        {
                            // A Create for a thread already shown only refreshes its server
                            // channel id.
                            created.ServerChannelId = channelChange.Channel.ServerChannelId;
                        }
                        break;

                    case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Flag:

                        ThreadModel current = ThreadLists.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);
                        if (current != null)
                        {
                            // On the flagged tab, a thread flagged back to Normal leaves the list.
                            if ( TabFilter == MessageCategory.FlaggedCare && channelChange.Channel.Flag == PatientCasePriorityFlags.Normal)
                            {
                                RemoveCarespace(current);
                            }
                            else
                            {
                                current.Flag = channelChange.Channel.Flag;
                                // Flagged mirrors the flag. For example, High gives true and
                                // Normal gives false.
                                current.Flagged = channelChange.Channel.Flag == PatientCasePriorityFlags.High;
                            }
                            
                        }
                        else
                        {
                            // a newly flagged patient is added when only flagged cases are shown
                            if ( TabFilter == MessageCategory.FlaggedCare 
                                && channelChange.Channel.Flag == PatientCasePriorityFlags.High
                                && (!IsFilterActive || CareFilters.Any(x => x.Id == channelChange.Channel.NetworkId)))
                            {
                                List<CarespaceFilterModel> Carespaces = _channelMenuManager.Networks
                                .ConvertAll(x => new CarespaceFilterModel(x)).ToList();

                                ThreadModel added = new ThreadModel(channelChange.Channel, Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId), true, CarespaceHelper.ThreadColor(Carespaces, channelChange.Channel));
                                CarespaceAddSorted(added);
                            }
                        }
                        break;

                    case ChannelMenuManager.ChannelsChangedEventArgs.ChannelChangeOperation.Update:


                        ThreadModel update = ThreadLists.FirstOrDefault(x => x.ChannelId == channelChange.Channel.ChannelId);
                        if (update != null)
                        {

                            List<CarespaceFilterModel> Carespaces = _channelMenuManager.Networks
                              .ConvertAll(x => new CarespaceFilterModel(x)).ToList();

                            // Removing and re-adding places the thread by its possibly changed
                            // name. It is rebuilt from the changed channel with a fresh carespace
                            // snapshot.
                            RemoveCarespace(update);

                            CarespaceAddSorted(channelChange, Carespaces);
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Inserts in name order using DoCompare. On UWP the insert is posted to the main thread
        /// and happens after this call returns; on other platforms it runs on the calling thread.
        /// </summary>
        void CarespaceAddSorted(ThreadModel newthread)
        {
  
                if (Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(() => {
                        ThreadLists.AddSorted(newthread, (arg1, arg2) => DoCompare(arg1, arg2));
                    });
                }
                else
                {
                    ThreadLists.AddSorted(newthread, (arg1, arg2) => DoCompare(arg1, arg2));
                }
  
        }

        /// <summary>
        /// Builds the thread from the changed channel the same way LoadFromStorage does, then
        /// inserts it in sorted order.
        /// </summary>
        void CarespaceAddSorted(ChannelMenuManager.ChannelsChangedEventArgs.ChannelChange channelChange, List<CarespaceFilterModel> Carespaces)
        {
            CarespaceAddSorted(new ThreadModel(channelChange.Channel,
                Carespaces.FirstOrDefault(y => y.Id == channelChange.Channel.NetworkId), true,
                CarespaceHelper.ThreadColor(Carespaces, channelChange.Channel)));
        }

        /// <summary>
        /// Uses the same platform rule as CarespaceAddSorted, so on UWP the removal is deferred to
        /// the main thread.
        /// </summary>
        void RemoveCarespace(ThreadModel channel)
        {
            if (Device.RuntimePlatform == "UWP")
            {
                Device.BeginInvokeOnMainThread(() => {
                    ThreadLists.Remove(channel);
                });
            }
            else
            {
                ThreadLists.Remove(channel);
            }
        }

        /// <summary>
        /// Culture-aware comparison, matching the OrderBy in LoadFromStorage. For example, "apple"
        /// sorts before "Banana" here, although an ordinal comparison would reverse them.
        /// </summary>
        int DoCompare(ThreadModel arg1, ThreadModel arg2)
        {
            return string.Compare(arg1.ThreadName, arg2.ThreadName);
        }
    }


}

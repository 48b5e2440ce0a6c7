/*
 * Backs a page where the signed-in user picks another network member and opens a private message
 * channel with them. The constructor builds carespace filter models from the channel menu
 * manager's networks, subscribes to the "profilefilterselected" message and starts a background
 * load of users. LoadFromStorage gathers members from the active care filters, or from every
 * carespace when no filter is set, and merges users who appear in several carespaces. Setting
 * SelectedUser marks that user and calls Done, which either opens a channel at once or first asks
 * which carespace to use. SearchText narrows FilteredUsers, and Dispose removes the message
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Views.Users;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Messages
{
    public class PrivateMessageViewModel: BaseViewModel
    {
        private readonly EventBus _systemEventBus;
        private readonly NetworkUserDataView _networkUserDataView;
        private readonly SecurityContext _securityContext;
        private readonly ChannelMenuManager _channelMenuManager;
private readonly NetworkUserManager _networkUserManager;

private readonly PrivateMessageChannelManager _privateMessageChannelManager;
        private readonly NetworkUserRepository _networkUserRepository;
        /// <summary>
        /// Re-entry guard for Done, so a second tap while a channel is being opened is ignored.
        /// </summary>
        private bool _isexecuting = false;
        /// <summary>
        /// Set when a load is requested while one is already running; it causes exactly one extra
        /// load once the current one ends.
        /// </summary>
        private bool _reloadPending;
        private ObservableCollection<DirectoryUserModel> _directoryUsers;
        private DirectoryUserModel _selectedUser;
        private IList<CarespaceFilterModel> _carespaces;
        public CarespaceFilterModel _selectedcarespace;
        /// <summary>
        /// User-chosen carespace filter; when it is non-empty it replaces Carespaces as the source
        /// of users.
        /// </summary>
        private IList<CarespaceFilterModel> _carefilters;
        private bool _isCareFilterActive;

        public PrivateMessageViewModel(EventBus systemEventBus,
            NetworkUserDataView networkUserDataView,
            SecurityContext securityContext,
            PrivateMessageChannelManager privateMessageChannelManager,
            ChannelMenuManager channelMenuManager,
            NetworkUserRepository networkUserRepository,
NetworkUserManager networkUserManager)
            
        {
            _systemEventBus = systemEventBus;
            _networkUserDataView = networkUserDataView;
            _securityContext = securityContext;
            _channelMenuManager = channelMenuManager;
            _networkUserRepository = networkUserRepository;
_networkUserManager = networkUserManager;

            _privateMessageChannelManager = privateMessageChannelManager;
            // Subscribes to filter messages for this instance; Dispose must call RemovePageEvents
            // to undo it.
            SetupPageEvents();

            // Carespaces must be assigned before the load starts, because LoadFromStorage reads it
            // when no care filter is set.
            this.Carespaces = _channelMenuManager.Networks
                .ConvertAll(x => new CarespaceFilterModel(x)).ToList();

            // Not awaited, so the constructor returns while the load runs; DirectoryUsers, and so
            // FilteredUsers, stays null until it finishes.
            LoadDirectoryUsers();
        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        public string Title => "Private Message";

public async Task Done(DirectoryUserModel value)
        {

            if (_isexecuting)
            {
                return;
            }

            _isexecuting = true;
            try
            {
                var selectedUser = value;

                // A user in exactly one carespace gets a channel straight away; with zero or
                // several carespaces the selector page is shown instead.
                if (selectedUser.Carespaces.Count == 1)
                {
                    await OpenChannelToUser(selectedUser, selectedUser.Carespaces.FirstOrDefault());
                    return;
                }


                // The callback acts only when exactly one carespace comes back. It reads the
                // _selectedUser field, which the SelectedUser setter assigns before Done runs on
                // that path.
                await NavigationService.NavigateModallyToAsync(
                    new CarespaceSelectorView(selectedUser.Carespaces.ToList(), false, true,
                        async (carespaces) =>
                        {
                            if (carespaces.Count == 1)
                            {
                                await OpenChannelToUser(_selectedUser, carespaces.FirstOrDefault());
                            }
                        }), true);
            }
            finally
            {
                // Runs even if opening or navigation throws, so the guard never stays stuck on.
                _isexecuting = false;
            }
        }

        private async Task OpenChannelToUser(DirectoryUserModel user, CarespaceFilterModel carespaceFilterModel)
        {
            // The channel is identified by the carespace id, the signed-in user's id and the
            // target user's id.
            var channel =
                await _privateMessageChannelManager.OpenPrivateMessageChannel(
                    carespaceFilterModel.Id, _securityContext.UserId, user.Id);
            
            // A null channel is treated as failure, and the user sees an error prompt instead of
            // the chat page.
            if (channel != null)
            {
                await NavigationService.NavigateModallyOffHomeStackAsync(
                    new ChatView(
                        new ThreadModel(channel, carespaceFilterModel, user.Name), false, ""), true);
            }
            else
            {
                await ShowMessage("Error", "Could not create thread. Please check connection and try again.");
            }
        }

private string _searchText { get; set; }
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                // Raises FilteredUsers rather than SearchText, so the bound list filters again on
                // each keystroke.
                OnPropertyChanged(nameof(FilteredUsers));
            }
        }

        public ObservableCollection<DirectoryUserModel> FilteredUsers
        {
            get
            {
                // Case-insensitive substring match: the search "an" keeps "Dana" and "ANNA" and
                // drops users with an empty name. Each read builds a new collection; an empty
                // search returns DirectoryUsers itself.
                if (!string.IsNullOrEmpty(SearchText))
                {
var res = DirectoryUsers?.ToList()?.Where(s => !string.IsNullOrEmpty(s.Name) && s.Name.ToLower().Contains(SearchText.ToLower()));
                    return new ObservableCollection<DirectoryUserModel>(res ?? Enumerable.Empty<DirectoryUserModel>());
                }

                return DirectoryUsers;
            }
        }


        public ObservableCollection<DirectoryUserModel> DirectoryUsers
        {
            get => _directoryUsers;
            set
            {
                _directoryUsers = value;
                // FilteredUsers is derived from DirectoryUsers, so both notifications are needed
                // for bindings to refresh.
                OnPropertyChanged(nameof(DirectoryUsers));
                OnPropertyChanged(nameof(FilteredUsers));
            }
        }

        public async Task LoadDirectoryUsers()
        {
            // Coalesces overlapping requests: three calls made during one load cause just one more
            // load afterwards.
            if (IsBusy)
            {
                _reloadPending = true;
                return;
            }

            try
            {
                IsBusy = true;

                var items = await LoadFromStorage();
                DirectoryUsers = new ObservableCollection<DirectoryUserModel>(items);
                await Task.Yield();
            }
            finally
            {
                IsBusy = false;
            }

            // Checked after the finally block, so IsBusy is already false; otherwise the recursive
            // call would only set the flag again and return.
            if (_reloadPending)
            {
                _reloadPending = false;
                await LoadDirectoryUsers();
            }
        }

        private Task<List<DirectoryUserModel>> LoadFromStorage()
        {
            // Runs on the thread pool and reads CareFilters and Carespaces from there.
            return Task.Run(() =>
            {
                var users = new List<DirectoryUserModel>();

                var carespaces = new List<CarespaceFilterModel>();
                

                // A non-empty care filter wins; a null or empty one falls back to every carespace.
                if (CareFilters?.Count > 0)
                {
                    carespaces.AddRange(CareFilters);
                }
                else
                {
                    carespaces.AddRange(Carespaces);
                }

                foreach (var network in carespaces)
                {
                    // Leaves out the signed-in user and members flagged as removed from the
                    // network.
                    var usersInCarespace = _networkUserRepository.GetAll(network.Id).Where(x => x.UserId != _securityContext.UserId && !x.RemovedFromNetwork)
                        .Select(x => new DirectoryUserModel(x, network)).ToList();

                    foreach (var user in usersInCarespace)
                    {
                        // Merges by UserId: a user found in two carespaces appears once, with the
                        // second carespace added to the first entry. The linear search makes this
                        // quadratic in the number of users.
                        var exists = users.FirstOrDefault(x => x.UserId == user.UserId);

                        if (exists == null)
                        {
                            users.Add(user);
                        }
                        else
                        {
                            exists.AddCarespace(network);
                        }
                    }
                }

                // Sorted by first name using the default string comparer, which puts null names
                // first.
                return users.OrderBy(x => x.FirstName).ToList();
            });
        }

        public IList<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            set
            {
                _carespaces = value;
                OnPropertyChanged(nameof(Carespaces));
            }
        }

        public CarespaceFilterModel SelectedCarespace
        {
            get => _selectedcarespace;
            set
            {
                _selectedcarespace = value;
                // The reload is not awaited, so these notifications fire with the old list still
                // in place.
                LoadDirectoryUsers();
                OnPropertyChanged(nameof(SelectedCarespace));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(FilteredUsers));
            }
        }

        private async void UserSelected(DirectoryUserModel value)
        {
            // Clears every loaded user's flag so only the chosen one stays marked, which IsValid
            // relies on.
            DirectoryUsers.ForEach((x) => { x.IsSelected = false; });
            value.IsSelected = true;

            await Done(value);
        }

        /// <summary>
        /// True when any visible user is marked selected.
        /// </summary>
        public bool IsValid => FilteredUsers?.FirstOrDefault(x => x.IsSelected) != null;
        public DirectoryUserModel SelectedUser
        {
            get
            {
                // The getter always returns null, so a binding reading it back sees no selection.
                // A null set only raises notifications.
                return null;
            }

            set
            {
                if (value != null)
                {
                    _selectedUser = value;
                    UserSelected(value);
                }

                OnPropertyChanged(nameof(SelectedUser));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public IList<CarespaceFilterModel> CareFilters
        {
            get => _carefilters;
            set
            {
                _carefilters = value;
                // Keeps IsCareFilterActive in step: true only for a non-null, non-empty list.
                // Setting it does not reload; callers reload afterwards.
                if (value.IsNotNull() && value.Count > 0)
                {
                    IsCareFilterActive = true;
                }
                else
                {
                    IsCareFilterActive = false;
                }

                OnPropertyChanged(nameof(CareFilters));
            }
        }

        public bool IsCareFilterActive
        {
            get => _isCareFilterActive;
            set
            {
                _isCareFilterActive = value;
                OnPropertyChanged(nameof(IsCareFilterActive));
            }
        }
        public async void GoUserInfo(DirectoryUserModel directoryUserModel)
        {
           await NavigationService.NavigateModallyToAsync(new DirectoryUserView(directoryUserModel), true);
        }

        /// <summary>
        /// A new command object is created on each read of the property.
        /// </summary>
        public ICommand BackCommand =>
            new AsyncCommand((_) =>
            {
                return GoBack();
            });

        public ICommand FilterCarespaceCommand => new AsyncCommand((_) =>
        {
            // Must match the key used in SetupPageEvents and RemovePageEvents, or the chosen
            // filters never reach this view model.
            const string messageName = "profilefilterselected";
            // Fresh filter models are built from the networks each time, and the current
            // CareFilters go along as a list copy.
            var carespaces = _channelMenuManager.Networks
                .ConvertAll(x => new CarespaceFilterModel(x)).ToList();


            
            return NavigationService.NavigateModallyToAsync(
                new FilterCarespaceView(messageName, carespaces, CareFilters?.ToList()) , true );
        });

        /// <summary>
        /// Clears the filter, which also turns IsCareFilterActive off, then reloads from all
        /// carespaces.
        /// </summary>
        public ICommand RemoveFilterCommand => new Command<string>(async (_) =>
        {
            CareFilters = null;
            await LoadDirectoryUsers();
        });


        public void SetupPageEvents()
        {
            // The handler stores the chosen filters first, because LoadFromStorage reads
            // CareFilters when it runs.
            MessagingCenter.Subscribe<FilterCarespaceViewModel, List<CarespaceFilterModel>>((object) this, "profilefilterselected", async (sender, args) =>
            {
                CareFilters = args;
                await LoadDirectoryUsers();
            });
        }

        public void RemovePageEvents()
        {
            MessagingCenter.Unsubscribe<FilterCarespaceViewModel, List<CarespaceFilterModel>>(this, "profilefilterselected");
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless; the subscription is removed only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                RemovePageEvents();
            }

            disposed = true;
        }
    }
}

/*
 * Builds the directory list from the carespaces the user belongs to. If a carespace filter is
 * active it uses only those carespaces, otherwise it uses every network known to the channel menu
 * manager. Each member appears once, with all their shared carespaces attached; the signed-in user
 * is left out, and the list is sorted by first name. FilteredUsers narrows that list by SearchText
 * whenever it is read. The filter is chosen in FilterCarespaceView, and the choice comes back
 * through the "profilefilterselected" message, which sets CareFilters and reloads.
 * LoadDirectoryUsers uses IsBusy and _reloadPending so that only one load runs at a time and a
 * request made during a load is not lost.
 */
using System.Threading.Tasks;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Forms.ViewModels.Threads;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class DirectoryViewModel : BaseViewModel
    {
        public string Title => "Directory";

        readonly EventBus _systemEventBus;
        readonly DirectoryManager _directoryManager;
        readonly AppConfigRepository _appConfigRepository;
        readonly string _networkId;
        SecurityContext _securityContext;
        readonly ChannelMenuManager _channelMenuManager;

        ObservableCollection<DirectoryUserModel> _directoryUsers;

        /// <summary>
        /// With search text, the result is a new collection of users whose Name contains the text,
        /// ignoring case. Users with an empty Name are dropped. For example, "an" matches "Ann" and
        /// "Dana". Without search text, the live DirectoryUsers collection is returned.
        /// </summary>
        public ObservableCollection<DirectoryUserModel> FilteredUsers
        {
            get
            {
                if (!string.IsNullOrEmpty(SearchText))
                    return new ObservableCollection<DirectoryUserModel>(DirectoryUsers?.ToList()?.Where(s => !string.IsNullOrEmpty(s.Name) && s.Name.ToLower().Contains(SearchText.ToLower())));

                return DirectoryUsers;
            }
        }

        public ObservableCollection<DirectoryUserModel> DirectoryUsers
        {
            get
            {
                return _directoryUsers;
            }
            set
            {
                // FilteredUsers is derived from this collection, so both notifications are raised.
                _directoryUsers = value;
                OnPropertyChanged(nameof(DirectoryUsers));
                OnPropertyChanged(nameof(FilteredUsers));
            }
        }

        private string _searchText { get; set; }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Only FilteredUsers is notified, because the search text is not bound back
                // through its own notification.
                _searchText = value;
                OnPropertyChanged(nameof(FilteredUsers));
            }
        }

        IList<CarespaceFilterModel> _carefilters;
        public IList<CarespaceFilterModel> CareFilters {
            get
            {
                return _carefilters;
            }
            set
            {
                // IsFilterActive becomes true for a list with at least one item, and false for
                // null or an empty list.
                _carefilters = value;

                if (value.IsNotNull() && value.Count > 0)
                {
                    IsFilterActive = true;
                }
                else
                {
                    IsFilterActive = false;
                }
                OnPropertyChanged(nameof(CareFilters));
            }
        }

        bool _IsFilterActive;
        public bool IsFilterActive
        {
            get
            {
                return _IsFilterActive;
            }
            set
            {
                _IsFilterActive = value;
                OnPropertyChanged(nameof(IsFilterActive));
            }
        }

        public DirectoryUserModel SelectedUser
        {
            get
            {
                // The getter always returns null, so the stored _selectedUser is never read back
                // through binding.
                return null;
            }

            set
            {
                _selectedUser = value;

                // Opening the member's page is started but not awaited, and a null assignment
                // opens nothing.
                if (_selectedUser.IsNotNull())
                    UserSelectedAsync(_selectedUser);

                OnPropertyChanged(nameof(SelectedUser));
            }
        }

        DirectoryUserModel _selectedUser;

        /// <summary>
        /// Records a load request that arrived while another load was running. Any number of such
        /// requests collapse into one rerun.
        /// </summary>
        bool _reloadPending;

        public DirectoryViewModel(EventBus systemEventBus, DirectoryManager directoryManager, AppConfigRepository appConfigRepository, SecurityContext securityContext, ChannelMenuManager channelMenuManager)
        {
            _securityContext = securityContext;
            _systemEventBus = systemEventBus;
            _directoryManager = directoryManager;
            _appConfigRepository = appConfigRepository;
            _channelMenuManager = channelMenuManager;

            // The subscription comes before the first load, so a filter chosen during that load
            // still triggers a reload. The initial load is not awaited.
            SetupPageEvents();
            DirectoryUsers = new ObservableCollection<DirectoryUserModel>();
            LoadDirectoryUsers();
        }

        public async override Task InitializeAsync()
        {

            await base.InitializeAsync();

        }

        public async override Task UninitializeAsync()
        {

            await base.UninitializeAsync();

        }

        public async Task LoadDirectoryUsers()
        {
            // A call made while busy only sets the flag and returns at once; its caller does not
            // wait for the rerun.
            if (IsBusy) { _reloadPending = true; return; }
            IsBusy = true;
            try
            {
                var allResults = await LoadFromStorage();

                DirectoryUsers = new ObservableCollection<DirectoryUserModel>(allResults);
                await Task.Yield();
            }
            finally
            {
                IsBusy = false;
            }
            // This check runs after IsBusy is cleared, so the recursive call is not itself turned
            // away as busy.
            if (_reloadPending)
            {
                _reloadPending = false;
                await LoadDirectoryUsers();
            }
        }

        private Task<List<DirectoryUserModel>> LoadFromStorage()
        {
            // The whole fetch runs on a thread-pool task, and its result is assigned to
            // DirectoryUsers back in LoadDirectoryUsers.
            return Task.Run(async () =>
            {
                var result = new List<DirectoryUserModel>();
               

                try
                {
                    if (CareFilters?.Count > 0) 
                    {
                        foreach (var network in CareFilters)
                        {
                            var userResults = await _directoryManager.RetrieveList(network.Id, string.Empty);

                            // A null or empty result for any one carespace ends the whole load
                            // after a message, returning only the users gathered so far. For
                            // example, if the second of three carespaces is empty, only users from
                            // the first are returned, and they are not sorted.
                            if (userResults.IsNullOrEmpty())
                            {
                                await BaseViewModel.ShowMessage("Failed", "Could not retrieve directory users, please check connectivity and try again later");
                                return result;
                            }

                            var currentUserList = userResults.ConvertAll(x => new DirectoryUserModel(x, network));

                            foreach (DirectoryUserModel user in currentUserList)
                            {
                                // The signed-in user is excluded from every carespace's results.
                                if (user.UserId != _securityContext.UserId)
                                {
                                    // Users are matched on UserId by a linear search. A member
                                    // found in carespaces A and B is added once from A, and then B
                                    // is attached to that same model.
                                    var duplicate = result.FirstOrDefault(x => x.UserId == user.UserId);

                                    if (duplicate == null) result.Add(user);
                                    
                                    else duplicate.AddCarespace(network);
                                }
                            }
                        }
                    }
                    else 
                    {
                        // With no filter, the carespaces come from every network in the channel
                        // menu manager, handled with the same rules as the filtered branch.
                        var networks = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList<CarespaceFilterModel>();


                        foreach (var network in networks)
                        {
                            var userResults = await _directoryManager.RetrieveList(network.Id, string.Empty);

                            if (userResults.IsNullOrEmpty())
                            {
                                await BaseViewModel.ShowMessage("Failed", "Could not retrieve directory users, please check connectivity and try again later");
                                return result;
                            }

                            var currentUserList = userResults.ConvertAll(x => new DirectoryUserModel(x, network));

                            foreach (DirectoryUserModel user in currentUserList)
                            {
                                if (user.UserId != _securityContext.UserId)
                                {
                                    var duplicate = result.FirstOrDefault(x => x.UserId == user.UserId);

                                    if (duplicate == null) result.Add(user);
                                    
                                    else duplicate.AddCarespace(network);
                                }
                            }
                        }
                    }




                }
                catch (Exception ex)
                {
                    // Any exception is logged and reported, and the loop stops, but the users
                    // gathered before it still go on to be sorted and returned.
                    LogManager.Error("LoadFromStorage", ex);
                    await BaseViewModel.ShowMessage("Failed", "Could not retrieve directory users, please check connectivity and try again later");
                }


                // Results are ordered by FirstName, even though searching matches on Name.
                return result.OrderBy(x => x.FirstName).ToList();
            });
        }

        async Task UserSelectedAsync(DirectoryUserModel value)
        {
            await NavigationService.NavigateModallyToAsync(new DirectoryUserView(value), true);
        }

        public ICommand BackCommand => new AsyncCommand((_) => GoBack());

        public ICommand FilterCarespaceCommand => new AsyncCommand((_) => {

            string key = "profilefilterselected";

            // The full network list is offered, and the current selection is passed as a copy, or
            // as null when no filter is set.
            var networks = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList<CarespaceFilterModel>();

            var selected = this.CareFilters?.ToList();

            // The key passed here matches the message name subscribed to in SetupPageEvents, and
            // that subscription is how the chosen carespaces come back.
            return NavigationService.NavigateModallyToAsync(new FilterCarespaceView(key, networks, selected), true);

        });

        public ICommand RemoveFilterCommand => new Command<string>(async (nothing) => {

            // Clearing the filter sets IsFilterActive to false, so the reload covers every
            // network. The string parameter is ignored.
            this.CareFilters = null;

            await LoadDirectoryUsers();
        });

        void SetupPageEvents()
        {
            MessagingCenter.Subscribe<FilterCarespaceViewModel, System.Collections.Generic.List<CarespaceFilterModel>>(this, "profilefilterselected", async (sender, args) => {

                // CareFilters is set before reloading, because LoadFromStorage reads it to decide
                // which carespaces to fetch.
                this.CareFilters = args;

                await LoadDirectoryUsers();
            });
        }
    }
}

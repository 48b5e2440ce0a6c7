/*
 * Drives the profile screen: a menu of profile actions and the signed-in user's profile record.
 * The constructor subscribes to a MessagingCenter message and stores its dependencies. It then
 * starts PopulateProfileItems and PopulateRecord without waiting for them; InitializeAsync runs
 * PopulateRecord again and awaits it. PopulateRecord reads the profile from a JSON cache in
 * AppConfigRepository and falls back to DirectoryManager when the cache is empty or cannot be
 * read, writing any fetched profile back to the cache. Selecting a menu row runs that row's
 * command, most of which push a view modally; logout asks for confirmation, then hands off to
 * SecurityManager and StartupNavigationService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Plugin.LatestVersion;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.UI.Profile.Views;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Forms.Views;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Threads;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Directory;
using Lanveria.Mobile.Mothership.Domain.Logging;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Application = Xamarin.Forms.Application;
using Device = Xamarin.Forms.Device;
using IKeyboardService = Lanveria.Forms.Services.IKeyboardService;

namespace Lanveria.Forms.ViewModels.Profile
{
    public class ProfileViewModel : BaseViewModel
    {
        #region Private Fields

        private readonly DirectoryManager _directoryManager;
        private readonly SecurityContext _securityContext;
        private readonly EventBus _eventBus;
        private readonly ChannelMenuManager _channelMenuManager;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SharedMediaRepository _sharedMediaRepository;

        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the user profile that PopulateRecord fills by writing profileModel.userProfile. It
        /// must exist before PopulateRecord runs, which is why the constructor creates it first.
        /// </summary>
        public ProfileModel profileModel { get; set; }

        /// <summary>
        /// Prefixes the running app version read through Xamarin.Essentials VersionTracking.
        /// </summary>
        public string Version => "Version : " + VersionTracking.CurrentVersion;

        #region On properties (property change event)

        private IList<ProfileItemModel> _profileItemModels;

        public IList<ProfileItemModel> ProfileItemModels
        {
            get { return _profileItemModels; }
            set
            {
                _profileItemModels = value;
                OnPropertyChanged(nameof(ProfileItemModels));
            }
        }

        /// <summary>
        /// The getter always returns null, so the row is deselected after each tap. A non-null
        /// selection runs the item's ItemCommand with a null parameter, which is how each menu row
        /// triggers its action.
        /// </summary>
        public ProfileItemModel SelectedProfileItem
        {
            get { return null; }
            set
            {
                if (value.IsNotNull())
                {
                    value.ItemCommand.Execute(null);
                }

                // Ensure the deselect is correctly rendered
                OnPropertyChanged(nameof(SelectedProfileItem));
            }
        }

        /// <summary>
        /// Rebuilt from the channel menu manager's networks on every read and sorted by Name, so
        /// each read returns a new list.
        /// </summary>
        public IList<CarespaceFilterModel> Carespaces => _channelMenuManager.Networks
            .ConvertAll(x => { return new CarespaceFilterModel(x); }).OrderBy(x => x.Name)
            .ToList();

        #endregion

        #endregion

        #region Constructor

        public ProfileViewModel(EventBus eventBus, ChannelMenuManager channelMenuManager,
            DirectoryManager directoryManager,
            SecurityContext securityContext, AppConfigRepository appConfigRepository,
            SharedMediaRepository sharedMediaRepository)
        {
            // Subscribes to the userprofileimageupdated message from UserProfileViewModel so the
            // record is reloaded when that message is sent.
            SetupPageEvents();
            _directoryManager = directoryManager;
            _securityContext = securityContext;
            _eventBus = eventBus;
            _channelMenuManager = channelMenuManager;

            _appConfigRepository = appConfigRepository;
            _sharedMediaRepository = sharedMediaRepository;

            profileModel = new ProfileModel();
            // Order matters here: PopulateProfileItems reads _securityContext and PopulateRecord
            // writes into profileModel, so both run only after the fields and profileModel are
            // assigned. Neither call is awaited, so both may complete after the constructor
            // returns.
            PopulateProfileItems();
            PopulateRecord();
        }

        #endregion

        #region Lifetime Events

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            // Reloads the record each time the view model initializes, after the base
            // initialization.
            await PopulateRecord();
        }

        public override async Task UninitializeAsync()
        {
            await base.UninitializeAsync();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes null as the property name, the INotifyPropertyChanged convention for telling
        /// bindings that every property may have changed.
        /// </summary>
        public void OnPropertyChangedAll()
        {
            OnPropertyChanged(null);
        }

        private async Task PopulateRecord()
        {
            // Step 1: Check if user profile is available.
            string userProfile = _appConfigRepository.GetUserProfile();

            // Step 2: If it is not available, pull it from the Mothership.
            if (string.IsNullOrEmpty(userProfile))
            {
                // With no cached profile, fetches the current user's profile by UserId and caches
                // it as JSON, so later calls take the cached path.
                var retrieveProfileInfo = await _directoryManager.RetrieveProfileInfo(_securityContext.UserId, null);
                profileModel.userProfile = new ProfileUserModel(retrieveProfileInfo);
                _appConfigRepository.SetUserProfile(JsonConvert.SerializeObject(retrieveProfileInfo));
            }
            // Step 3: If it is available, then use cached data.
            else
            {
                try
                {
                    var retrieveProfileInfo = JsonConvert.DeserializeObject<UserProfile>(userProfile);
                    profileModel.userProfile = new ProfileUserModel(retrieveProfileInfo);
                }
                catch (Exception e)
                {
                    // Any failure to deserialize the cached JSON or build the model from it is
                    // logged and treated like a cache miss. The profile is refetched and the cache
                    // is overwritten, replacing the unreadable entry.
                    LogManager.Error(e.Message, e);
                    var freshProfileInfo = await _directoryManager.RetrieveProfileInfo(_securityContext.UserId, null);
                    profileModel.userProfile = new ProfileUserModel(freshProfileInfo);
                    _appConfigRepository.SetUserProfile(JsonConvert.SerializeObject(freshProfileInfo));
                }
            }
            var imageUrl = profileModel.userProfile.ProfileThumbnailUrl;
        }

        private async void PopulateProfileItems()
        {
            List<ProfileItemModel> profileItems = new List<ProfileItemModel>();

            // The invite entry comes first and appears only when a security context exists and
            // allows issuing invites.
            if (_securityContext.IsNotNull())
            {
                if (_securityContext.CanIssueInvites())
                {
                    profileItems.Add(new ProfileItemModel
                    {
                        Icon = "\uF800",
                        ItemName = "Invite a colleague",
                        ItemCommand = InviteCommand
                    });
                }
            }

            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF0BE",
                ItemName = "Directory",
                ItemCommand = DirectoryCommand
            });
            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF2E9",
                ItemName = "Gallery",
                ItemCommand = GalleryCommand
            });
            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF2E1",
                ItemName = "Carespaces",
                ItemCommand = CarespacesCommand
            });
            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF493",
                ItemName = "Settings",
                ItemCommand = SettingsCommand
            });
            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF09A",
                ItemName = "Notifications",
                ItemCommand = NotificationCommand
            });
            profileItems.Add(new ProfileItemModel
            {
                Icon = "\uF625",
                ItemName = "Help",
                ItemCommand = HelpCommand
            });
            try
            {
                // Asks the plugin whether the installed build is the latest. Only when it is not
                // does the code add an update entry, coloured with the Accent2Color resource. If
                // the check throws, the error is logged and the list is built without the update
                // entry.
                var isLatest = await CrossLatestVersion.Current.IsUsingLatestVersion();
                if (!isLatest)
                {
                    profileItems.Add(new ProfileItemModel
                    {
                        Icon = "\uF1DA",
                        ItemName = "Download updated app",
                        ItemCommand = DownloadUpdatedAppCommand,
                        TextColor = ((Color) Application.Current.Resources["Accent2Color"])
                    });
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }

            // Logout is always the last entry, after the optional update entry.
            profileItems.Add(new ProfileItemModel
            {
                Icon = "",
                ItemName = "Logout",
                ItemCommand = LogOutCommand,
                TextColor = ((Color) Application.Current.Resources["Accent2Color"])
            });

            // The list is assigned once, after all entries, including the awaited version check,
            // are added, so bindings see a single change. Until then ProfileItemModels is null.
            ProfileItemModels = profileItems;
        }

        /// <summary>
        /// Set only after a confirmed logout, so later taps return at once instead of asking again.
        /// </summary>
        bool _logoutcomplete = false;
        
        async Task LogOutAsync()
        {
            if (_logoutcomplete)
            {
                return;
            }
            // Declining the confirmation leaves _logoutcomplete false, so the user can try again.
            if (await ShowConfirmationAlertAsync("Logout", "Are you sure you want to logout?"))
            {
                Ioc.Get<SecurityManager>().InitiateLogoutByUser();
                // The flag is set before the two-second delay, so taps during the wait do nothing.
                // After the delay the app navigates to the logout flow.
                _logoutcomplete = true;
                await Task.Delay(2000);
                StartupNavigationService.NavigateLogout();
            }
        }

        #endregion

        #region Command Events

        public ICommand LoginProcessEnabled => new Command<string>(nothing => { });

        /// <summary>
        /// Each navigation command below is recreated on every get and pushes a new instance of its
        /// view modally.
        /// </summary>
        public ICommand DirectoryCommand
        {
            get { return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new DirectoryView())); }
        }

        public ICommand GalleryCommand
        {
            get { return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new GalleryView())); }
        }

        public ICommand UserProfileCommand
        {
            get { return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new UserProfileView())); }
        }

        /// <summary>
        /// Ignores its string parameter and starts LogOutAsync.
        /// </summary>
        public ICommand LogOutCommand  => new Command<string>(nothing => { LogOutAsync(); });

        public ICommand NotificationCommand
        {
            get
            {
                return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new NotificationView()));
            }
        }
        
        public ICommand SettingsCommand
        {
            get { return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new SettingsView())); }
        }

        public ICommand InviteCommand
        {
            get
            {
                return new AsyncCommand(_ =>
                    NavigationService.NavigateModallyToAsync(new InvitationView()));
            }
        }

        public ICommand HelpCommand
        {
            get
            {
                return new AsyncCommand(_ =>
                    NavigationService.NavigateModallyToAsync(new GetHelpView()));
            }
        }

        public ICommand AboutCommand
        {
            get
            {
                return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new AboutView()));
            }
        }

        public ICommand CarespacesCommand
        {
            get { return new AsyncCommand(_ => NavigationService.NavigateModallyToAsync(new CarespaceView())); }
        }



        /// <summary>
        /// Opens the app's store listing through the latest-version plugin. Only the update entry
        /// is bound to it.
        /// </summary>
        public ICommand DownloadUpdatedAppCommand => new Command<string>(nothing =>
        {
            CrossLatestVersion.Current.OpenAppInStore();
        });

        #endregion

        #region Subscribe to all events

        void SetupPageEvents()
        {
            // The handler reruns PopulateRecord without awaiting it.
            MessagingCenter.Subscribe<UserProfileViewModel>(this, "userprofileimageupdated", sender =>
            {
                PopulateRecord();
            });
        }

        #endregion
    }
}

/*
 * Hosts the Xamarin.Forms application root. It starts on a login page, adds font-size and
 * screen-size resources, and pairs lifecycle events with a timer and a view-state tracker.
 * DisplayHomeView later replaces MainPage: on UWP it builds static tab views under a
 * NavigationPage, and on other platforms it builds an AppShell. Requests to open a chat channel or
 * a media-sharing selector clear PendingNavigationRequest, rebuild the home view on the main
 * thread, wait briefly, and then push a modal page off the home stack. NavigationRoot prefers the
 * ShellSection that encloses the stored root, so navigation targets the shell's current section
 * when there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ninject;
using Sentry;
using Lanveria.Forms.Helpers;
using Lanveria.Forms.Models;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewManagement;
using Lanveria.Forms.Views.Care;
using Lanveria.Forms.Views.Home;
using Lanveria.Forms.Views.Login;
using Lanveria.Forms.Views.Messages;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Forms.Views.Threads;
using Lanveria.Forms.Views.UWP;
using Lanveria.Mobile.Mothership.Domain.Channels;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.ViewManagement;
using Xamarin.Essentials;
using Xamarin.Forms;
using ChannelMenuManager = Lanveria.Mobile.Mothership.Application.ChannelMenuManager;
using Ioc = Lanveria.Mobile.Mothership.Application.Ioc;
using Stylesheets = Lanveria.XamarinForms.Controls.Stylesheets;

namespace Lanveria.Forms
{
    public partial class App : Application
    {
        private bool _havemain = false;

        /// <summary>
        /// Changed only through SetCurrentlyVisibleChannel and ClearCurrentlyVisibleChannel; null
        /// means no channel is recorded as visible.
        /// </summary>
        public static string ChannelIdCurrentlyVisible { get; private set; }
        /// <summary>
        /// Returns true only when there is no navigation root or its modal stack is empty. In that
        /// case, if a shell exists, it also selects the current item's second entry (index 1),
        /// which requires at least two entries there.
        /// </summary>
        public bool PromptToConfirmExit
        {
            get
            {
                var canExit = false;
                if(NavigationRoot == null || NavigationRoot.Navigation.ModalStack.Count == 0)
                {
                    if(_appShell != null)
                        _appShell.CurrentItem.CurrentItem = _appShell.CurrentItem.Items[1];
                    canExit = true;
                }

                return canExit;
            }
        }

        private AppShell _appShell;
        private static NavigableElement navigationRoot;
        public static HomeView HomeView;
        public static MessagesView MessagesView;
        public static CareView CareView;
        public static ProfileView ProfileView;

        public static NavigationPage MainNavPage;

        public App()
        {
            InitializeComponent();
            // The stored base font adjustment is read under the enum member's name and defaults to
            // 5.0 when unset.
            Stylesheets.FontSizes.BaseAdjustmentSize = Preferences.Get(PreferenceNames.BaseFontsize.ToString(), 5.0);
            ReviewAppService.SetReviewPromptDate();
            AddFullScreenWidthResource();
            TimerService.SetTimer();
            // Each launch starts at the login view; the home UI appears only after DisplayHomeView
            // swaps MainPage.
            MainPage = new NavigationPage(new BaseLoginView());
            _havemain = false;
        }

        public static void SetCurrentlyVisibleChannel(string channelId)
        {
            ChannelIdCurrentlyVisible = channelId;
        }

        public static void ClearCurrentlyVisibleChannel()
        {
            ChannelIdCurrentlyVisible = null;
        }

        private void GetOSInfo()
        {
            var osInfoService = DependencyService.Get<IOSInfoService>();
            osInfoService.GetTestInfo();

        }

        public static NavigableElement NavigationRoot
        {
            get
            {
                // Falls back to the stored element, which may be null, when it has no ShellSection
                // ancestor.
                return GetShellSection (App.navigationRoot) ?? App.navigationRoot;
            }
            set { App.navigationRoot = value; }
        }

        public static NavigationRequest PendingNavigationRequest { get; set; }

        /// <summary>
        /// Walks the Parent chain and returns the element itself if it is a ShellSection, otherwise
        /// the nearest ancestor that is one. Returns null when the element is null or no ancestor
        /// matches.
        /// </summary>
        internal static ShellSection GetShellSection(Element element)
        {
            if (element == null)
                return null;

            var current = element;
            var section = current as ShellSection;

            while (section == null && current != null)
                section = (current = current.Parent) as ShellSection;

            return section;
        }

        private void AddFullScreenWidthResource()
        {
            var displayInfo = DeviceDisplay.MainDisplayInfo;

            var width = displayInfo.Width;
            var density = displayInfo.Density;

            // Converts pixels to device-independent units. For example, 1080 px at density 3 gives
            // 360, so ImageFullScreenWidth is 320 and PatientCaseButtonWidth is (360 - 60) / 2 =
            // 150.
            var screenWidth = width / density;

            // Resources.Add throws on a key that already exists, so these keys must not also be
            // declared in the XAML loaded by InitializeComponent.
            Resources.Add("FullScreenWidth", screenWidth);
            Resources.Add("ImageFullScreenWidth", screenWidth - 40);
            Resources.Add("ImageFullScreenHeight", displayInfo.Height / density - 300);
            // Uses the display height minus 40 as the width of the horizontal image.
            Resources.Add("ImageFullScreenWidthHorzional", displayInfo.Height / density - 40);
            Resources.Add("PatientCaseButtonWidth", (screenWidth - 60) / 2);
            // Copies the value just stored, so this line must come after the ImageFullScreenWidth
            // entry.
            Resources.Add("ImageWidthRequest", Resources["ImageFullScreenWidth"]);
        }
        
        protected override void OnStart()
        {
            ApplicationViewState.ActivityShown();
        }
        
        protected override void OnSleep()
        {
            // Stopping the timer here pairs with ResumeTimer in OnResume.
            TimerService.StopTimer();
            ApplicationViewState.ActivityHidden();
        }

        protected override void OnResume()
        {
            TimerService.ResumeTimer();
            ApplicationViewState.ActivityShown();
        }

        public void Start()
        {
            StartupNavigationService.Start();
        }

        public static void NavigateHomeOrPendingRequest()
        {
            StartupNavigationService.NavigateHomeOrPendingRequest();
        }

        /// <summary>
        /// Because this is async void, the caller cannot observe failures. DisplayHomeView only
        /// queues the page switch on the main thread, so the one-second delay gives the new
        /// MainPage time to exist before the chat page is pushed. The second ChatView argument is
        /// true only for Patient-category threads.
        /// </summary>
        private async void DisplayChatView(ThreadModel threadModel)
        {
            DisplayHomeView();

            await Task.Delay(1000);

            Console.WriteLine("Navigate to ChatView");
            await NavigationService.NavigateModallyOffHomeStackAsync(new ChatView(threadModel, threadModel.MessageCategory == MessageCategory.Patient), false);
        }

        public static void NavigateLoginIfPendingRequest()
        {
            StartupNavigationService.NavigateLoginIfPendingRequest();
        }

        public static void NavigateSendMediaChannelSelector(byte[] readMedia, string filename, MimeType mimeType)
        {
            // Clears any pending navigation request before posting this one to the main thread.
            PendingNavigationRequest = null;

            Device.BeginInvokeOnMainThread(() =>
            {
                ((App) Current).DisplaySendMediaChannelSelector(readMedia, filename, mimeType);
            });
        }

        public static void NavigateSendMultiMediaChannelSelector(List<SendMediaDataModel> mediaList)
        {
            PendingNavigationRequest = null;

            Device.BeginInvokeOnMainThread(() =>
            {
                ((App) Current).DisplaySendMediaChannelSelector(mediaList);
            });
        }

        private async void DisplaySendMediaChannelSelector(byte[] readMedia, string filename, MimeType mimeType)
        {
            DisplayHomeView();

            // Same pattern as DisplayChatView, with a shorter 200 ms wait before the selector is
            // pushed.
            await Task.Delay(200);

            Console.WriteLine("Navigate to DisplaySendMediaChannelSelector");
            await NavigationService.NavigateModallyOffHomeStackAsync(new SendMediaChannelSelectorView(readMedia, filename, mimeType));
        }

        private async void DisplaySendMediaChannelSelector(List<SendMediaDataModel> mediaList)
        {
            DisplayHomeView();

            await Task.Delay(200);

            Console.WriteLine("Navigate to DisplaySendMediaChannelSelector");
            await NavigationService.NavigateModallyOffHomeStackAsync(new SendMediaChannelSelectorView(mediaList));
        }

        /// <summary>
        /// Returns quietly, without clearing PendingNavigationRequest, when the channel data view
        /// or the channel is missing. The channel is looked up by local id when localchannel is
        /// true and by server id otherwise.
        /// </summary>
        public static void NavigateChatChannel(string channelId, bool localchannel = false)
        {
            var channelDataView = Ioc.Get<ChannelDataView>();
            Channel channel = null;

            if (channelDataView == null)
                return;

            if (localchannel)
            {
                channel = channelDataView.GetById(channelId);
            }
            else
            {
                channel = channelDataView.GetByServerChannelId(channelId);
            }
            
            if (channel == null)
                return;

            PendingNavigationRequest = null;
            
            var channelMenu = Ioc.Get<ChannelMenuManager>();
            if(channelMenu != null) 
            {
                var networks = channelMenu.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();
                // Matches the menu's channel by server id. If no match exists, nothing is
                // displayed, although the pending request has already been cleared.
                var chan = channelMenu.Channels.FirstOrDefault(x => x.ServerChannelId == channel.ServerChannelId);
                if (chan != null)
                {
                    // The network filter is the first one whose Id equals the channel's NetworkId,
                    // or null if none does. The thread colour comes from the helper using all
                    // networks.
                    var thread = new ThreadModel(chan, networks.FirstOrDefault(y=>y.Id == channel.NetworkId), false, CarespaceHelper.ThreadColor(networks, chan));
                    ((App) Current).DisplayChatView(thread);
                }
            }
        }

        public void DisplayHomeView()
        {
            Console.WriteLine("DisplayHomeView");
            Device.BeginInvokeOnMainThread(() =>
            {
                // On UWP, each call creates new instances of the four static tab views for
                // BaseUWPView to host and records the new NavigationPage in MainNavPage.
                if(Device.RuntimePlatform == Device.UWP)
                {
                    HomeView = new HomeView();
                    MessagesView = new MessagesView();
                    CareView = new CareView();
                    ProfileView = new ProfileView();

                    MainNavPage = new NavigationPage(new BaseUWPView());
                    MainPage = MainNavPage;
                }
                else
                {
                    // Keeping the shell in _appShell lets PromptToConfirmExit switch its tab
                    // later.
                    _appShell = new AppShell();
                    MainPage = _appShell;
                }
            });
        }
    }
}

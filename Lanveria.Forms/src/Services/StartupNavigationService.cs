/*
 * Maps SecurityContext states and events to login-time pages, which are pushed onto the
 * NavigationPage held as Application.Current.MainPage or which replace it. Start handles the
 * current state once, after hooking each SecurityContext event to the matching display method, so
 * later state changes go through the same handlers. Once a context is established,
 * NavigateHomeOrPendingRequest checks terms, network initialization and upgrade, in that order,
 * before acting on App.PendingNavigationRequest. Most display methods call the async NavigateTo
 * without awaiting it, so its push can finish after they return.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lanveria.Forms.Models.Enum;
using Lanveria.Forms.Models.Login;
using Lanveria.Forms.Views;
using Lanveria.Forms.ViewManagement;
using Lanveria.Forms.Views.Login;
using Lanveria.Forms.Views.Profile;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;
using Xamarin.Forms;

namespace Lanveria.Forms.Services
{
    using Config = Lanveria.Mobile.Mothership.Domain.Config.AppConfigRepository;

    public static class StartupNavigationService
    {
        private static bool _havemain;
        private static SecurityContext _securityContext;
        /// <summary>
        /// Resolved from Ioc on first use and cached in the field afterwards.
        /// </summary>
        private static SecurityContext SecurityContext =>
                _securityContext = _securityContext ?? Ioc.Get<SecurityContext>();

        public static NavigationRequest PendingNavigationRequest
        {
            // Forwards to App's static field, so App and these flows share a single pending
            // request.
            get { return App.PendingNavigationRequest; }
            set { App.PendingNavigationRequest = value; }
        }

        /// <summary>
        /// The main page.
        /// </summary>
        /// <value>The main page.</value>
        public static Page MainPage
        {
            set
            {
                // The assignment is posted to the main thread, so a read of MainPage right after
                // setting it can still return the old page.
                Device.BeginInvokeOnMainThread(() => Application.Current.MainPage = value);
            }

            get
            {
                return Application.Current.MainPage;
            }
        }

        #region "Navigation to pages and back"

        public static async Task NavigateTo(Page page, bool setToMainPage = false)
        {
            // Hides the navigation bar on every page shown this way.
            page.SetValue(NavigationPage.HasNavigationBarProperty, false);
            // setToMainPage replaces the app root with a new NavigationPage, dropping the previous
            // stack; otherwise the page is pushed onto MainPage's navigation, which therefore must
            // already exist.
            if (setToMainPage)
            {
                MainPage = new NavigationPage(page);
            }
            else
            {
                await MainPage.Navigation.PushAsync(page);
            }
        }

        public static async Task GoBackAsync()
        {
            // Pops the regular navigation stack, not the modal one.
            await MainPage.Navigation.PopAsync();
        }

        /// <summary>
        /// Navigates to the login home page.
        /// </summary>
        public static void NavigateToLoginHome()
        {
            // The login landing page is pushed first: Forms cannot remove the root page while it is shown.
            DisplayLoginHome();

            // Clear out every page below it, so the login home page is the only one left (from a copy
            // of the stack: each removal changes it).
            var pages = MainPage.Navigation.NavigationStack.ToList();
            // Take(Count - 1) keeps the last entry, which is the login page. A stack of three
            // entries loses its first two.
            foreach (Page page in pages.Take(pages.Count - 1))
            {
                MainPage.Navigation.RemovePage(page);
            }
        }
        #endregion

        #region Start Lanveria Navigation

        /// <summary>
        /// Set by MapSecurityContextEvents; because Start checks it first, only the first Start
        /// call navigates.
        /// </summary>
        private static bool eventsMapped;

        public static void Start()
        {
            if (!eventsMapped)
            {
                MapSecurityContextEvents();

                // Each state leads to the same page that the matching event handler would show;
                // any other state value navigates nowhere.
                switch (SecurityContext.State)
                {
                    case SecurityContext.ContextState.Establishing:
                        DisplayLoggingInView();
                        break;

                    case SecurityContext.ContextState.Established:
                        NavigateHomeOrPendingRequest();
                        break;

                    case SecurityContext.ContextState.RequiresLogin:
                    case SecurityContext.ContextState.NotEstablished:
                        NavigateLoginIfPendingRequest();
                        break;

                    case SecurityContext.ContextState.CouldNotEstablish:
                        DisplayCannotLoginView();
                        break;

                    case SecurityContext.ContextState.RequiresPinEntry:
                        DisplayPinLogin();
                        break;

                    case SecurityContext.ContextState.RequiresUpdate:
                        DisplayRequiresUpdate();
                        break;
                }
            }
        }

        public static void NavigateHomeOrPendingRequest()
        {
            System.Console.WriteLine("NavigateHomeOrPendingRequest");
            try
            {
                // Terms, initialization and upgrade are checked in order, and each failed check
                // shows its page and returns. A pending request is therefore acted on only after
                // all three pass.
                if (!Ioc.Get<Config>().GetHasAgreedTerms())
                {
                    DisplayTermsAndConditions();
                    return;
                }

                if (!AppIsInitialized())
                {
                    DisplayInitialization();
                    return;
                }

                if (!AppIsUpgraded())
                {
                    DisplayUpgrade();
                    return;
                }

                // Only a RegisterNavigationRequest is cleared here; other requests stay in
                // PendingNavigationRequest, and a LoginNavigationRequest causes no navigation.
                if (PendingNavigationRequest is ChannelNavigationRequest)
                {
                    ((App) Application.Current).DisplayHomeView();
                }
                else if (PendingNavigationRequest is MediaSendNavigationRequest)
                {
                    MediaSendNavigationRequest mediaSendNavigationRequest = (MediaSendNavigationRequest) PendingNavigationRequest;
                    App.NavigateSendMediaChannelSelector(mediaSendNavigationRequest.MeadiaData, mediaSendNavigationRequest.Filename, mediaSendNavigationRequest.MimeType);
                }
                else if (PendingNavigationRequest is MultiMediaSendNavigationRequest)
                {
                    App.NavigateSendMultiMediaChannelSelector(((MultiMediaSendNavigationRequest) PendingNavigationRequest).MeadiaList);
                }
                else if (PendingNavigationRequest is LoginNavigationRequest)
                {
                }
                else if (PendingNavigationRequest is RegisterNavigationRequest)
                {
                    PendingNavigationRequest = null;
                }
                else
                {
                    ((App) Application.Current).DisplayHomeView();
                }
            }
            catch (Exception e)
            {
                // Exceptions from the checks or from navigation are logged and not rethrown.
                Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager.Error(e.Message,e);
            }
        }

        private static bool AppIsInitialized()
        {
            // Initialized network ids are stored separated by semicolons, and a missing value
            // counts as none. Stored "a;b" with context networks a and b gives true, while a
            // network c gives false. With no networks in the context, All returns true.
            string initializedNetworks = Ioc.Get<Config>().GetInitializedNetworks() ?? "";
            string[] initializedNetworksArray = initializedNetworks.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            return SecurityContext.Networks.All(n => initializedNetworksArray.Contains(n.NetworkId));
        }

        private static bool AppIsUpgraded()
        {
            // The upgrade counts as done once the mentions-configured flag is set in config.
            return Ioc.Get<Config>().GetMentionsConfigured();
        }
        #endregion

        #region Handlers

        private static void MapSecurityContextEvents()
        {
            // Guards against subscribing twice, which would navigate twice per event.
            if (eventsMapped)
            {
                return;
            }

            eventsMapped = true;
            // A failed authentication and a terminated context both lead to the login landing
            // page.
            SecurityContext.OnCouldNotEstablish += context => DisplayCannotLoginView();
            SecurityContext.OnFailedAuthentication += context => DisplayLoginHome();
            SecurityContext.OnEstablished += context => NavigateHomeOrPendingRequest();
            SecurityContext.OnEstablishing += context => DisplayLoggingInView();
            SecurityContext.OnRequiresLogin += context => NavigateLoginIfPendingRequest();
            SecurityContext.OnTerminated += context => DisplayLoginHome();
            SecurityContext.OnRequiresPinEntry += context => DisplayPinLogin();
            SecurityContext.OnRequiresUpdate += context => DisplayRequiresUpdate();
        }

        /// <summary>
        /// Navigates to logout success.
        /// </summary>
        public static void NavigateLogout()
        {
            System.Console.WriteLine("NavigateLogout");
            try
            {
                // Replaces the root with a new NavigationPage holding only LoginLandingView.
                // Exceptions inside NavigateTo go into its returned task, which is not awaited
                // here.
                NavigateTo(new LoginLandingView(), true);
            }
            catch (Exception e)
            {
                Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager.Error(e.Message,e);
            }
        }

        /// <summary>
        /// Navigates to login if pending request.
        /// </summary>
        public static void NavigateLoginIfPendingRequest()
        {
            System.Console.WriteLine("NavigateLoginIfPendingRequest");

            try
            {
                // Shows the login landing page whether or not a request is pending.
                DisplayLoginHome();
            }
            catch (Exception e)
            {
                Lanveria.Mobile.Mothership.Infrastructure.Logging.LogManager.Error(e.Message,e);
            }
        }
        #endregion

        #region Display Pages

        public static void DisplayCannotLoginView()
        {
            System.Console.WriteLine("DisplayCannotLoginView");
            _havemain = false;
            // Pushes onto the existing stack, so these status pages pile up above the earlier
            // pages.
            NavigateTo(new LoginCannotAuthenticateView());
        }

        public static async void DisplayLoggingInView()
        {
            System.Console.WriteLine("DisplayLoggingInView");
            _havemain = false;

            NavigateTo(new LoggingInView());
        }

        public static void DisplayPinLogin()
        {
            System.Console.WriteLine("DisplayPinLogin");
            NavigateTo(new PinNumberView(false));
        }

        public static void DisplayRequiresUpdate()
        {
            System.Console.WriteLine("DisplayRequiresUpdate");
            _havemain = false;
            NavigateTo(new LoginUpdateRequiredView());
        }

        public static void DisplaySetLoginPin()
        {
            System.Console.WriteLine("DisplaySetLoginPin");
        }

        public static void DisplayLoginHome()
        {
            System.Console.WriteLine("DisplayLoginHome");
            _havemain = false;
            NavigateTo(new LoginLandingView());
        }

        public static void DisplayLoginMethod()
        {
            System.Console.WriteLine("DisplayLoginMethod");
        }

        private static void DisplayTermsAndConditions()
        {
            System.Console.WriteLine("DisplayTermsAndConditions");
            // Replaces the root, so the terms page becomes the only page in the stack.
            NavigateTo(new TermsandConditionsView(), true);
        }

        private static void DisplayInitialization()
        {
            System.Console.WriteLine("DisplayInitialization");
            _havemain = false;
            NavigateTo(new InitializingView());
        }

        private static void DisplayUpgrade()
        {
            System.Console.WriteLine("DisplayUpgrade");
            // Also replaces the root instead of pushing.
            NavigateTo(new UpgradeView(), true);
        }

        public static void DisplayHelpPage()
        {
            System.Console.WriteLine("DisplayHelpPage");
            NavigateTo(new GetHelpView(true));
        }


        public static void DisplayRegistrationDetailsPage(EmailRegistration emailRegistration, SmsRegistration smsRegistration)
        {
            var registrationDetailsPage = new RegistrationDetailsView();
            // The email registration is used whenever it is present; otherwise the SMS variant is
            // built from smsRegistration as given.
            if (emailRegistration != null)
            {
                registrationDetailsPage.NewEmailRegistrationDetailsPage(emailRegistration);
            }
            else
            {
                registrationDetailsPage.NewSMSRegistrationDetailsPage(smsRegistration);
            }

            NavigateTo(registrationDetailsPage);
        }

        /// <summary>
        /// Displays the login home page.
        /// </summary>
        public static void DisplayLoginHomePage()
        {
            System.Console.WriteLine("DisplayHelpPage");
            NavigateTo(new LoginHomeView());
        }

        /// <summary>
        /// Displays the Invite page to user.
        /// </summary>
        public static void DisplayRegisterInviteCodePage()
        {
            var loginRegistrationPage = new RegisterInviteCodeView();
            loginRegistrationPage.NewInvite();
            NavigateTo(loginRegistrationPage);
        }

        // Exit button pressed actions
        public static void Exit()
        {
            // Leaves the login landing page as the only entry on the navigation stack.
            NavigateToLoginHome();
        }

        public static void DisplayHelpWebView(HelpWebViewType helpWebViewType)
        {
            NavigateTo(new HelpView(helpWebViewType, true));
        }

        public static void DisplayLoginConfirmationCodePage(LoginHomeModel loginHomeModel)
        {
            // The view is filled from loginHomeModel before it is pushed.
            var loginConfirmationCodePage = new LoginConfirmationCodeView();
            loginConfirmationCodePage.NewLoginConfirmationCodePage(loginHomeModel);
            NavigateTo(loginConfirmationCodePage);
        }

        #endregion
    }
}

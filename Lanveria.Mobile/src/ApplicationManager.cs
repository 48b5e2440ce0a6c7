/*
 * Turns application-wide events from an event bus into session, diagnostics, notification and
 * foreground-state actions. Start subscribes one Handler overload per event type and sets Started,
 * and Stop removes the same subscriptions, so handlers only fire between those calls. Logout stops
 * persistent services, a terminated network switches the authentication method, and a visibility
 * change updates the shared view state before notifying the OnIsInForegroundChanged callback. A
 * static semaphore serializes background reauthentication, which confirms the stored password once
 * more than thirty minutes have passed since the recorded last authentication.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Images;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.ViewManagement;
using System;
using System.Threading;
using Lanveria.Mobile.Mothership.Domain.Config;

namespace Lanveria.Mobile
{
    public class ApplicationManager : SystemServiceBase,
        UserInterfaceState
    {
        private readonly EventBus _eventBus;
        private readonly AppConfigRepository _appConfigRepository;
        private readonly SecurityContext _securityContext;
        private readonly SecurityManager _securityManager;
        private readonly UserTokenStore _userTokenStore;
        private readonly PlatformOperations _platformOperations;

        /// <summary>
        /// Static, so every ApplicationManager instance shares it; with an initial and maximum
        /// count of one, at most one reauthentication body runs at a time.
        /// </summary>
        static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(
            1, 1);

        public ApplicationManager(
            EventBus eventBus, 
            AppConfigRepository appConfigRepository,
            SecurityContext securityContext,
            SecurityManager securityManager,
            UserTokenStore userTokenStore,
            PlatformOperations platformOperations)
        {
            _eventBus = eventBus;
            _appConfigRepository = appConfigRepository;
            _securityContext = securityContext;
            _securityManager = securityManager;
            _userTokenStore = userTokenStore;
            _platformOperations = platformOperations;
        }

        public override void Start()
        {
            try
            {
                // Returning early when already started keeps a second Start from repeating the
                // subscriptions.
                if (Started)
                    return;

                _eventBus.Subscribe<LoggedOut>(Handler);
                _eventBus.Subscribe<NetworkChangeDetected>(Handler);
                _eventBus.Subscribe<LoginChangeDetected>(Handler);
                _eventBus.Subscribe<NetworkTerminated>(Handler);
                _eventBus.Subscribe<ApplicationVisibilityChanged>(Handler);
                _eventBus.Subscribe<SendErrorReportCommand>(Handler);
                _eventBus.Subscribe<EnableNotificationsCommand>(Handler);
                // Set only after every subscription succeeds; if one throws, the exception is
                // logged, Started stays false, and a later Start runs all subscriptions again.
                Started = true;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public override void Stop()
        {
            try
            {
                // Stop does not check Started, so every Unsubscribe runs on each call.
                _eventBus.Unsubscribe<LoggedOut>(Handler);
                _eventBus.Unsubscribe<NetworkChangeDetected>(Handler);
                _eventBus.Unsubscribe<LoginChangeDetected>(Handler);
                _eventBus.Unsubscribe<NetworkTerminated>(Handler);
                _eventBus.Unsubscribe<ApplicationVisibilityChanged>(Handler);
                _eventBus.Unsubscribe<SendErrorReportCommand>(Handler);
                _eventBus.Unsubscribe<EnableNotificationsCommand>(Handler);
                Started = false;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        private void Handler(SendErrorReportCommand sendErrorReportCommand)
        {
            // Both services are resolved from the container at call time rather than injected, and
            // the primary and rollover log paths are submitted together.
            var platformFileSystem = Ioc.Get<PlatformFileSystem>();
            var debugManager = Ioc.Get<DebugManager>();
            debugManager.SubmitDiagnostics(platformFileSystem.PrimaryLogFilePath(), platformFileSystem.RolloverLogFilePath());
        }

        private void Handler(SystemSchedulerOneMinuteFired systemSchedulerOneMinuteFired)
        {
        }

        private async void BackgroundReauthenticate()
        {
            try
            {
                // Acquiring inside the try pairs this wait with the Release in finally, which also
                // covers the early return after a connection failure.
                await semaphoreSlim.WaitAsync();
                if (_securityContext.State == SecurityContext.ContextState.Established)
                {
                    // The stored value is read as ticks and compared with local time; for example,
                    // stored 10:00 and now 10:31 gives 31 minutes, over 30, so the password is
                    // confirmed, while at 10:20 nothing happens.
                    var lastAuthenticatedDateTime = new DateTime(_appConfigRepository.GetTimeLastAuthenticated());
                    if (DateTime.Now - lastAuthenticatedDateTime > TimeSpan.FromMinutes(30))
                    {
                        var confirmAuthenticationResult = await _securityManager.ConfirmAuthentication(_userTokenStore.GetPassword());
                        if (confirmAuthenticationResult.Result == ValidateLoginTokenResult.ValidationResult.CouldNotConnect)
                        {
                            _appConfigRepository.SetTimeLastAuthenticated(DateTime.Now.Ticks);
                            return;
                        }

                        if (confirmAuthenticationResult.Result == ValidateLoginTokenResult.ValidationResult.FailedValidation)
                        {
                            // A rejected password ends the session and shuts down persistent
                            // services without going through the logout path used below.
                            _securityContext.TerminateSession();
                            Ioc.StopPersistentServices();
                        }
                        else if (confirmAuthenticationResult.Result == ValidateLoginTokenResult.ValidationResult.SucceededValidation)
                        {
                            _appConfigRepository.SetTimeLastAuthenticated(DateTime.Now.Ticks);
                        }
                        else
                        {
                            // Any result other than the three handled above logs out through the
                            // container's SecurityManager.
                            Ioc.Get<SecurityManager>().LogoutDueToReauthenticationFailure();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        private void Handler(LoggedOut evt)
        {
            try
            {
                // Failures while stopping services are logged, not rethrown, so the bus dispatch
                // that delivered LoggedOut is not interrupted.
                Ioc.StopPersistentServices();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        public void Handler(NetworkChangeDetected evt)
        {
        }

        public async void Handler(NetworkTerminated evt)
        {
            // This handler is async void, so the bus cannot observe its exceptions; the catch is
            // the only place they are handled.
            try
            {
                await _securityManager.SetAuthenticationMethodAsync(AuthenticationMethod.Break);
            }
            catch (Exception exception)
            {
                LogManager.Error(exception.Message, exception);
            }
        }

        public void Handler(LoginChangeDetected evt)
        {
        }

        /// <summary>
        /// Reads static view state, so the value reflects the latest ActivityShown or
        /// ActivityHidden call regardless of which instance made it.
        /// </summary>
        public bool IsInForeground => ApplicationViewState.IsApplicationVisible;
        public Action<bool> OnIsInForegroundChanged { get; set; }

        private void Handler(ApplicationVisibilityChanged applicationVisibilityChanged)
        {
            if (applicationVisibilityChanged.IsVisible)
            {
                ApplicationViewState.ActivityShown();
            }
            else
            {
                ApplicationViewState.ActivityHidden();
            }

            // The view state is updated first, so a callback that reads IsInForeground sees the
            // new value; with no callback assigned, nothing is invoked.
            OnIsInForegroundChanged?.Invoke(applicationVisibilityChanged.IsVisible);
        }

        private void Handler(EnableNotificationsCommand enableNotificationsCommand)
        {
            _platformOperations.ReregisterNotifications();
        }
    }
}

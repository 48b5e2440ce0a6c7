/*
 * Runs the app's login lifecycle. It authenticates against a remote API with a stored JWT, an
 * emailed or texted one-time token, or a registration, and ApplyContext turns the server's
 * AuthenticationResponseMessage into an established SecurityContext. Full reauthentication
 * responses are cached in the local database, with an MD5 hash kept in UserTokenStore, so
 * ReAuthenticateAsync can reuse the cached copy while the server's hash still matches. The last
 * login is also kept in the token store, encrypted when a PIN is given, and Authenticate picks its
 * path from the stored method: Automatic, PinEntry or None. After a non-automatic login, a
 * timer-driven background reauthentication repeats until it succeeds or is cancelled. Start must
 * be called before SecurityContext events are passed on to the EventBus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ninject;
using Org.BouncyCastle.Crypto.Digests;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Networks;
using Lanveria.Mobile.Mothership.Domain.Registration;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Domain.System;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Config;
using Lanveria.Mobile.Mothership.Infrastructure.Database;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.JWT;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Upgrade;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Sentry;
using Sentry.Protocol;

namespace Lanveria.Mobile.Mothership.Application
{
    /// <summary>
    /// Implements SecurityManager as a system service. Most public entry points catch their own
    /// exceptions and report failure through return values, tuple items or SecurityContext state
    /// changes rather than rethrowing.
    /// </summary>
    public class LanveriaSecurityManager : SystemServiceBase, SecurityManager
    {
        public const string AuthenticationEndpoint = "https://api.messaging.example/api/auth.username";

        /// <summary>
        /// Token reauthentication endpoint, used both by ReAuthenticateFullAsync and by
        /// ConfirmAuthentication.
        /// </summary>
        public const string ReAuthenticationEndpoint = "https://api.messaging.example/api/auth.token";
        /// <summary>
        /// Returns only a hash and database key, letting ReAuthenticateAsync avoid a full response
        /// when the locally cached one is still current.
        /// </summary>
        public const string HashReAuthenticationEndpoint = "https://api.messaging.example/api/auth.hash";

        /// <summary>
        /// One-time login token endpoints: the generate calls send a token to the user, and the
        /// validate calls exchange it for a full authentication response.
        /// </summary>
        public const string GenerateTokenEmailEndpoint = "https://api.messaging.example/api/email.generate_token";
        public const string ValidateTokenEmailEndpoint = "https://api.messaging.example/api/email.validate_token";
        public const string GenerateTokenSmsEndpoint = "https://api.messaging.example/api/sms.generate_token";
        public const string ValidateTokenSmsEndpoint = "https://api.messaging.example/api/sms.validate_token";
        /// <summary>
        /// Registration endpoints are passed to EmailRegistration and SmsRegistration objects,
        /// which make the calls themselves through _apiClient.
        /// </summary>
        public const string EmailRegistrationEndpoint = "https://api.messaging.example/api/email_invite.register_user";
        public const string SmsRegistrationEndpoint = "https://api.messaging.example/api/sms_invite.register_user";
        public const string ValidateEmailRegistrationTokenEndpoint = "https://api.messaging.example/api/email_invite.validate_token";
        public const string ValidateSmsRegistrationTokenEndpoint = "https://api.messaging.example/api/sms_invite.validate_token";
        public const string UserNetworkLookupEndpoint = "https://api.messaging.example/api/networkuser.joined_networks";

        /// <summary>
        /// Receives one Network record for each network listed in a login response applied by
        /// ApplyContext.
        /// </summary>
        private readonly NetworkRepository _networkRepository;
        private readonly ApiClient _apiClient;
        /// <summary>
        /// Key-value store for this manager's persisted state: the credentials read by
        /// HasStoredJwt, "AM" (authentication method name), "LS" (PIN key salt), "LoginHash", and
        /// the large entry "SL" (the stored login message). Several methods resolve a
        /// UserTokenStore from Ioc instead of using this field.
        /// </summary>
        private readonly UserTokenStore _userTokenStore;
        /// <summary>
        /// Supplies a new PlatformTimer for each background reauthentication session.
        /// </summary>
        private readonly PlatformTimerFactory _platformTimerFactory;
        private readonly SecurityContext _securityContext;
        /// <summary>
        /// Backing field for the lazily resolved EventBus property below. Never read directly
        /// elsewhere.
        /// </summary>
        private EventBus _eventBusRequiringInit;
        /// <summary>
        /// PIN from the most recent ApplyContext or StoreCurrentLogin call; RefreshLoginFromServer
        /// reuses it to re-encrypt the stored login after a refresh.
        /// </summary>
        private string _pin;
        /// <summary>
        /// Cancellation source of the current background reauthentication session. Replacing and
        /// cancelling it makes callbacks from older timers return at their next cancellation check.
        /// </summary>
        private CancellationTokenSource _backgroundReauthenticationCancellationToken;
        /// <summary>
        /// Set once an Automatic ApplyContext or a background reauthentication has succeeded.
        /// Authenticate combines it with the Established state to skip a duplicate login, and
        /// SetAuthenticationMethodAsync starts a new reauthentication only while it is false.
        /// </summary>
        private bool hasUptodateLogin;
        /// <summary>
        /// Source for the running BackgroundAuthenticate call; Authenticate cancels it so a late
        /// background result is discarded.
        /// </summary>
        private CancellationTokenSource _backgroundAuthenticationCancellationToken;
        private CancellationTokenSource _authenticationCancellationTokenSource;
        private bool loginOverridden = false;
        /// <summary>
        /// Resolves the EventBus from Ioc on first access and caches it, so construction does not
        /// depend on the bus being registered yet.
        /// </summary>
        private EventBus EventBus
        {
            get
            {
                if (_eventBusRequiringInit == null)
                {
                    _eventBusRequiringInit = Ioc.Get<EventBus>();
                }

                return _eventBusRequiringInit;
            }
        }

        /// <summary>
        /// Subscribes to SecurityContext events; until this runs, context expiry, new versions and
        /// network changes are not published on the bus.
        /// </summary>
        public override void Start()
        {
            base.Start();

            _securityContext.OnContextExpired += SecurityContextOnOnContextExpired;
            _securityContext.OnNewVersionAvailable += SecurityContextOnOnNewVersionAvailable;
            _securityContext.OnNetworksChanged += SecurityContextOnOnNetworksChanged;
        }

        /// <summary>
        /// Each handler below turns one SecurityContext event into the matching EventBus message;
        /// the context argument is not used.
        /// </summary>
        private void SecurityContextOnOnNetworksChanged(SecurityContext securityContext)
        {
            EventBus.Publish(new NetworkChangeDetected());
        }

        private void SecurityContextOnOnNewVersionAvailable(SecurityContext securityContext)
        {
            EventBus.Publish(new NewVersionAvailable());
        }

        private void SecurityContextOnOnContextExpired(SecurityContext securityContext)
        {
            EventBus.Publish(new LoginChangeDetected());
        }

        public override void Stop()
        {
            _securityContext.OnContextExpired -= SecurityContextOnOnContextExpired;
            _securityContext.OnNewVersionAvailable -= SecurityContextOnOnNewVersionAvailable;

            base.Stop();
        }

        /// <summary>
        /// Maps a server error, matched by either its Code or its Error text, to a token generation
        /// failure reason. Two server strings lead to each reason, and unmatched errors end as
        /// UnexpectedFailure in the callers.
        /// </summary>
        Dictionary<string, GenerateLoginTokenResult.FailureReason> _generateTokenFailureCodes = new Dictionary<string, GenerateLoginTokenResult.FailureReason>()
        {
            {"access_denied", GenerateLoginTokenResult.FailureReason.AccessDenied },
            {"unauthorized", GenerateLoginTokenResult.FailureReason.AccessDenied },
            {"dispatch_token_threshold", GenerateLoginTokenResult.FailureReason.ThresholdExceeded },
            {"backoff_threshold", GenerateLoginTokenResult.FailureReason.ThresholdExceeded }
        };

        /// <summary>
        /// Matched only against the Error text of a response's first error; any other text yields
        /// ValidationFailedInvalidToken in the callers.
        /// </summary>
        Dictionary<string, ValidateRegistrationTokenResult> _validateRegistrationResults = new Dictionary<string, ValidateRegistrationTokenResult>()
        {
            {"expired_invite", ValidateRegistrationTokenResult.ValidationFailedExpiredToken() },
            {"invalid_invite", ValidateRegistrationTokenResult.ValidationFailedInvalidToken() }
        };

        /// <summary>
        /// Used as the result for email and SMS token login failures. ReAuthenticateHashAsync only
        /// checks membership, returning null for either code.
        /// </summary>
        Dictionary<string, ValidateLoginTokenResult> _authenticateTokenFailureCodes = new Dictionary<string, ValidateLoginTokenResult>()
        {
            { "login_attempts_threshold", ValidateLoginTokenResult.TooManyAttempts() },
            { "access_denied", ValidateLoginTokenResult.ValidationFailedResult() },
        };

        /// <summary>
        /// Maps the first registration error's Error text to a specific RegistrationResult;
        /// unmatched failures become FailedRegistrationTokenInvalid.
        /// </summary>
        Dictionary<string, RegistrationResult> _registerFailureCodes = new Dictionary<string, RegistrationResult>()
        {
            { "existing_mobile", RegistrationResult.FailedRegistrationExistingMobile},
            { "existing_email", RegistrationResult.FailedRegistrationExistingEmail}
        };

        /// <summary>
        /// Only stores the dependencies; event subscriptions are deferred to Start.
        /// </summary>
        public LanveriaSecurityManager(
            SecurityContext securityContext,
            NetworkRepository networkRepository,
            ApiClient apiClient,
            UserTokenStore userTokenStore,
            PlatformTimerFactory platformTimerFactory
        )
        {
            _securityContext = securityContext;
            _networkRepository = networkRepository;
            _apiClient = apiClient;
            _userTokenStore = userTokenStore;
            _platformTimerFactory = platformTimerFactory;
        }

        /// <summary>
        /// Applies a successful authentication response to the SecurityContext. Although async
        /// void, it contains no await and runs to completion on the caller's thread. Any exception,
        /// such as a network missing its "user" or "sync" channel, is only logged, so the context
        /// is left unchanged and the caller gets no failure signal.
        /// </summary>
        private async void ApplyContext(AuthenticationResponseMessage msg, AuthenticationMethod method, string pin = null)
        {
            try
            {
                // Set before anything can throw, so RefreshLoginFromServer sees this PIN even when
                // applying the context fails.
                _pin = pin;

                var loginMessage = msg.Content;

                // For each network, the channel pair with the same NetworkId supplies the channel
                // ids and serialized RSA key pairs. Example: network "n1" with channels (n1, user)
                // and (n1, sync) becomes one NetworkContext. First throws when either channel is
                // missing, which aborts the whole method; null Networks gives an empty list.
                var networks = loginMessage.Networks?.Select(n => new SecurityContext.NetworkContext(n.NetworkId, n.NetworkName, loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "user").ChannelId, EncryptionKey.FromRsaKeys(loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "user").PrivateKey, loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "user").PublicKey).Serialize(), loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "sync").ChannelId, EncryptionKey.FromRsaKeys(loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "sync").PrivateKey, loginMessage.Channels.First(c => c.NetworkId == n.NetworkId && c.ChannelName == "sync").PublicKey).Serialize(), n.NetworkServerPublicKey, n.NetPermissions, n.GroupDeliveryReportLimit, n.BrandingRevision, n.PreviewFeatures)).ToList() ?? new List<SecurityContext.NetworkContext>();

                // Persists each network's id and name locally, independent of the SecurityContext.
                if (loginMessage.Networks != null)
                {
                    loginMessage.Networks.ForEach((network) =>
                    {
                        this._networkRepository.Save(new Network(network.NetworkId, network.NetworkName));
                    });
                }

                // The global "user" channel and the "kpax" public key are optional; absent entries
                // pass null to the context.
                var kpaxChannel = loginMessage.Channels.FirstOrDefault(n => n.NetworkId == "global" && n.ChannelName == "user");
                string kpaxChannelId = kpaxChannel?.ChannelId;
                string kpaxKey = kpaxChannel != null ? EncryptionKey.FromRsaKeys(kpaxChannel.PrivateKey, kpaxChannel.PublicKey).Serialize() : null;
                string kpaxPubKey = loginMessage.Channels.FirstOrDefault(n => n.NetworkId == "global" && n.ChannelName == "kpax")?.PublicKey;

                // A missing database key is reported to Sentry but does not stop the context from
                // being applied.
                if (string.IsNullOrEmpty(loginMessage.DatabaseKey))
                {
                    SentrySdk.CaptureException(new Exception("Database Key missing from ApplyContext"));
                }

                // An already established context is reestablished in place, otherwise a new one is
                // established; both receive the same values, with the first network's access token
                // as the primary one.
                if (_securityContext.State == SecurityContext.ContextState.Established)
                {
                    _securityContext.Reestablish(msg, loginMessage.ApiToken, loginMessage.UserId, loginMessage.FirstName, loginMessage.LastName, loginMessage.DatabaseKey, loginMessage.ChannelGroupId, loginMessage.PubNubSubscriptionToken, loginMessage.PubNubPublishToken, loginMessage.Networks?.FirstOrDefault()?.NetworkAccessToken, networks, kpaxChannelId, kpaxKey, kpaxPubKey, loginMessage.MinVersion, loginMessage.AvailableVersion, loginMessage.ChannelGroups?.ToList());
                }
                else
                {
                    _securityContext.Establish(msg, loginMessage.ApiToken, loginMessage.UserId, loginMessage.FirstName, loginMessage.LastName, loginMessage.DatabaseKey, loginMessage.ChannelGroupId, loginMessage.PubNubSubscriptionToken, loginMessage.PubNubPublishToken, loginMessage.Networks?.FirstOrDefault()?.NetworkAccessToken, networks, kpaxChannelId, kpaxKey, kpaxPubKey, loginMessage.MinVersion, loginMessage.AvailableVersion, loginMessage.ChannelGroups?.ToList());
                }

                // Stores the user id and fresh API token in the token store.
                _userTokenStore.SaveToken(loginMessage.UserId, loginMessage.ApiToken);

                // Non-automatic logins persist the current login (encrypted when a PIN is given)
                // and start a background reauthentication with the default 20 s delay.
                // StoreCurrentLogin serializes _securityContext.OriginalResponse, so it comes
                // after the context update above. Automatic logins only mark the login as up to
                // date.
                if (method != AuthenticationMethod.Automatic)
                {
                    StoreCurrentLogin(pin);
                    InitiateBackgroundReauth(method, pin);
                }
                else
                {
                    hasUptodateLogin = true;
                }
            }
            catch (System.Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Forces an immediate reauthentication with the stored method. Not awaited by callers
        /// because it is async void.
        /// </summary>
        public async void RefreshLoginFromServer()
        {
            var authMethod = await GetAuthenticationMethodAsync();

            // Runs unless the method is PinEntry with no PIN known; for example, after a restart
            // with PinEntry and _pin still null, nothing happens, because without the PIN the
            // refreshed login could not be stored encrypted.
            if (authMethod != AuthenticationMethod.PinEntry ||
               (authMethod == AuthenticationMethod.PinEntry && !string.IsNullOrWhiteSpace(_pin)))
            {
                InitiateBackgroundReauth(authMethod, _pin, TimeSpan.FromSeconds(0));
            }
        }

        /// <summary>
        /// Starts a fresh reauthentication session. The new cancellation source is captured in the
        /// timer callback, so each timer only ever sees its own session's token.
        /// </summary>
        private void InitiateBackgroundReauth(AuthenticationMethod authenticationMethod, string pin = null, TimeSpan? delay = null)
        {
            try
            {
                // A null delay means 20 seconds; RefreshLoginFromServer passes zero. The same
                // value is used as the timer's due time and period.
                TimeSpan timerDelay = delay ?? TimeSpan.FromSeconds(20);

                // Cancelling the previous session makes its callbacks return at their next check
                // instead of applying a stale result.
                _backgroundReauthenticationCancellationToken?.Cancel();
                CancellationTokenSource sessionCancellationToken = new CancellationTokenSource();
                _backgroundReauthenticationCancellationToken = sessionCancellationToken;

                PlatformTimer tmrBackgroundAuthentication = _platformTimerFactory.GetPlatformTimer();

                // The closure captures the timer itself so the callback can stop it and restart
                // the same instance on failure.
                tmrBackgroundAuthentication.Start(timerDelay, timerDelay, () => { BackgroundReauthCallback(tmrBackgroundAuthentication, sessionCancellationToken, authenticationMethod, pin, timerDelay); });
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// One reauthentication attempt. Cancellation is rechecked after every step that can take
        /// time. On success it applies the response as Automatic and stops. On failure it restarts
        /// its timer with the same delay, so attempts repeat until one succeeds or the session is
        /// cancelled.
        /// </summary>
        private async void BackgroundReauthCallback(PlatformTimer tmrBackgroundAuthentication, CancellationTokenSource sessionCancellationToken, AuthenticationMethod authenticationMethod, string pin, TimeSpan delay)
        {
            try
            {
                LogManager.Debug($"Running background reauthentication, authmethod = {authenticationMethod}");

                // Stopped before the network call so the periodic tick cannot start a second
                // attempt while this one awaits; a success leaves it stopped.
                tmrBackgroundAuthentication.Stop();

                if (sessionCancellationToken.IsCancellationRequested)
                {
                    return;
                }

                // Uses the JWT currently in the token store, which may have been replaced since
                // the session started.
                var reauthenticationResult = await ReAuthenticateAsync(GetStoredJwt());

                if (sessionCancellationToken.IsCancellationRequested)
                {
                    return;
                }

                if (reauthenticationResult?.Item2?.ResponseSuccess == true)
                {
                    // Passing Automatic keeps ApplyContext from storing the login or starting yet
                    // another session; the login is stored just below instead.
                    ApplyContext(reauthenticationResult.Item2, AuthenticationMethod.Automatic);

                    if (sessionCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    var currentAuthMethod = await GetAuthenticationMethodAsync();

                    // The stored login is rewritten with this session's PIN only if the user has
                    // not switched authentication method since the session began.
                    if (currentAuthMethod == authenticationMethod)
                    {
                        StoreCurrentLogin(pin);
                    }

                    hasUptodateLogin = true;
                }
                else
                {
                    if (sessionCancellationToken.IsCancellationRequested)
                    {
                        return;
                    }

                    // Failure path: the same timer is restarted with the same delay and the same
                    // session token.
                    tmrBackgroundAuthentication.Start(delay, delay, () => { BackgroundReauthCallback(tmrBackgroundAuthentication, sessionCancellationToken, authenticationMethod, pin, delay); });
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            finally
            {
                // Runs on early returns too, recording whether the session was cancelled.
                LogManager.Debug($"End background reauthentication, authmethod = {authenticationMethod}, cancellation token is cancelled = {sessionCancellationToken.IsCancellationRequested}");
            }
        }

        /// <summary>
        /// Returns a tuple of (exception, response). Item1 is set when a failure was caught, and
        /// Item2 when a response was obtained, which may still report ResponseSuccess false. A
        /// token due for renewal always gets a full reauthentication. Otherwise the hash endpoint
        /// is asked first, and the locally cached response is reused when the hashes match and its
        /// API token is still fresh. Every other path ends in ReAuthenticateFullAsync.
        /// </summary>
        public async Task<Tuple<Exception, AuthenticationResponseMessage>> ReAuthenticateAsync(string token)
        {
            var databaseKeyHelper = Ioc.Get<UserTokenStore>();
            // Read through a UserTokenStore resolved from Ioc; a read error leaves an empty
            // string, which still passes the null check below.
            string storedLoginHash = String.Empty;
            try
            {
                storedLoginHash = databaseKeyHelper.GetEntry("LoginHash");
            }
            catch (Exception)
            {
                LogManager.Debug("Error getting Hash from store.");
                storedLoginHash = String.Empty;
            }

            // JWTTokenNeedsRenewal is true within 30 days of expiry; e.g. a token expiring in 10
            // days skips the cache and also clears the cached response first.
            if (JWTTokenNeedsRenewal(token))
            {
                LogManager.Debug("Security Token Needs Renewal");
                ClearAuthResponse();
                return await ReAuthenticateFullAsync(token);
            }

            // With no stored hash, the hash round trip is skipped and a full reauthentication
            // follows.
            if (storedLoginHash != null)
            {
                // A null result (HTTP failure, a mapped error code or an exception) falls through
                // to the full reauthentication at the end.
                var hashResponse = await ReAuthenticateHashAsync(token);

                if (hashResponse != null)
                {
                    // The stored hash was written by SaveAuthResponse from the last full response.
                    // Only on equality is the locally cached response trusted.
                    if (hashResponse.Content.Hash == storedLoginHash)
                    {
                        LogManager.Debug($"Hash is empty : {string.IsNullOrEmpty(hashResponse.Content.DatabaseKey)}");

                        try
                        {
                            // Opens the local database with the key from the hash response.
                            // Failing to open throws LanveriaUnabletoOpenDBException, which is
                            // returned in Item1 below instead of falling back to a full
                            // reauthentication.
                            var localLoginResponse = GetAuthResponse(hashResponse.Content.DatabaseKey, token);
                            // An empty cached response, such as the "" saved after an email or SMS
                            // token login, skips this block and reaches the full reauthentication
                            // at the end.
                            if (!string.IsNullOrEmpty(localLoginResponse))
                            {
                                try
                                {
                                    AuthenticationResponseMessage storedResponse = localLoginResponse.DecodeMessage<AuthenticationResponseMessage>();
                                    string tokenCheck = storedResponse.Content.ApiToken;

                                    // An expired cached token forces a full logon without clearing
                                    // the cache; the new full response overwrites it anyway.
                                    if (JWTTokenHasExpired(tokenCheck))
                                    {
                                        LogManager.Error("Stored ApiToken has expired so force a full logon.");
                                        return await ReAuthenticateFullAsync(token);
                                    }

                                    // A token that will soon need renewal clears the cache before
                                    // the full logon, mirroring the check on the incoming token
                                    // above.
                                    if (JWTTokenNeedsRenewal(tokenCheck))
                                    {
                                        LogManager.Error("Stored ApiToken needs a refresh so force a full logon.");
                                        ClearAuthResponse();
                                        return await ReAuthenticateFullAsync(token);
                                    }

                                    try
                                    {
                                        // Failure to record the user info is only logged and does
                                        // not prevent returning the cached response.
                                        await SetCurrentUserInfo(storedResponse);
                                    }
                                    catch (Exception e)
                                    {
                                        LogManager.Error("Error on Save CurrentUserInfo " + e.Message);
                                    }

                                    return new Tuple<Exception, AuthenticationResponseMessage>(null, localLoginResponse.DecodeMessage<AuthenticationResponseMessage>());
                                }
                                catch (Exception e)
                                {
                                    // Any decode or check failure on the cached response falls
                                    // back to a full logon instead of failing the login.
                                    LogManager.Error("Error decoding and checking stored AuthResponseMessage from DB", e);
                                    // error with decode so force a full logon.
                                    return await ReAuthenticateFullAsync(token);
                                }
                            }
                        }
                        catch (LanveriaUnabletoOpenDBException db)
                        {
                            return new Tuple<Exception, AuthenticationResponseMessage>(db, null);
                        }
                        catch (Exception e)
                        {
                            return new Tuple<Exception, AuthenticationResponseMessage>(e, null);
                        }
                    }
                }
            }

            return await ReAuthenticateFullAsync(token);
        }

        /// <summary>
        /// Writes CurrentUserInfo from the response only when none is stored; existing info is left
        /// as it is, even if it belongs to another user id.
        /// </summary>
        private async Task SetCurrentUserInfo(AuthenticationResponseMessage arm)
        {
            CurrentUserInfo cui = await CurrentUserInfo.LoadUserInfo();
            string cuitest = Ioc.Get<UserTokenStore>().GetEntry("CurrentUserInfo");

            if (cui == null)
            {
                CurrentUserInfo.ClearUserInfo();
                await CurrentUserInfo.SaveUserInfo(new CurrentUserInfo()
                {
                    UserId = arm.Content.UserId,
                    DBKey = arm.Content.DatabaseKey,
                    Token = arm.Content.ApiToken
                });
            }
        }

        /// <summary>
        /// Calls the hash reauthentication endpoint. It returns null on an unsuccessful HTTP
        /// status, on an error whose Code or Error is a known login failure, or on any exception.
        /// Responses with other errors are still returned to the caller. The outer metric is always
        /// stopped in finally.
        /// </summary>
        public async Task<AuthenticationHashResponseMessage> ReAuthenticateHashAsync(string token)
        {
            var apiCallMeasure = Metrics.StartLocalRecording("Reauthentication");

            try
            {
                LogManager.Debug("Hash Reauthentication");

                // Sends the same token request as a full reauthentication, including the app's
                // supported feature list.
                var encodedMessage = new AuthenticateWithTokenRequestMessage(token, AppSupportedFeatures.AppFeaturesList).EncodeMessage();

                var apiCallRecording = Metrics.StartLocalRecording("Hash Reauthentication HTTP call");
                var response = await _apiClient.PostAsyncWithRetry(new Uri(HashReAuthenticationEndpoint), encodedMessage);
                apiCallRecording.Stop();

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                AuthenticationHashResponseMessage authenticationResponseMessage = response.Response.DecodeMessage<AuthenticationHashResponseMessage>();

                if (authenticationResponseMessage.HasErrors())
                {
                    foreach (var message in authenticationResponseMessage.GetAllErrors())
                    {
                        if (_authenticateTokenFailureCodes.ContainsKey(message.Code))
                        {
                            return null;
                        }

                        if (_authenticateTokenFailureCodes.ContainsKey(message.Error))
                        {
                            return null;
                        }
                    }
                }

                return authenticationResponseMessage;
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
            }
            finally
            {
                apiCallMeasure.Stop();
            }

            return null;
        }

        /// <summary>
        /// Performs a full token reauthentication and caches the result. A non-success status
        /// throws LanveriaCommsFailedException, which the catch turns into Item1; Authenticate maps
        /// it to CouldNotEstablish. Any other exception, including one from saving the response, is
        /// returned the same way.
        /// </summary>
        public async Task<Tuple<Exception, AuthenticationResponseMessage>> ReAuthenticateFullAsync(string token)
        {
            Exception failedLoginException = null;

            var apiCallMeasure = Metrics.StartLocalRecording("Reauthentication");

            try
            {
                LogManager.Debug("Reauthentication");

                try
                {
                    var databaseKeyHelper = Ioc.Get<UserTokenStore>();
                    // The stored hash is removed before the call; a new one is only written after
                    // a successful response.
                    databaseKeyHelper.DeleteEntry("LoginHash");
                }
                catch (Exception)
                {
                    LogManager.Debug("No LoginHash field");
                }

                var encodedMessage =
                    new AuthenticateWithTokenRequestMessage(token, AppSupportedFeatures.AppFeaturesList).EncodeMessage();

                var apiCallRecording = Metrics.StartLocalRecording("Reauthentication HTTP call");
                var response = await _apiClient.PostAsyncWithRetry(new Uri(ReAuthenticationEndpoint), encodedMessage);

                if (response.IsSuccessStatusCode)
                {
                    LogManager.Debug("User:" + JWTTokenGetUserId(token));

                    // Saves the raw response in the database opened with the response's
                    // db_local_key, together with an MD5 of its payload with the api_token field
                    // removed, so later hash checks ignore token changes alone.
                    SaveAuthResponse(response.Response, ComputeHashOfReauth(response.Response.GetPayload()), GetDatabaseKeyFromResponse(response.Response));

                    apiCallRecording.Stop();

                    if (!response.IsSuccessStatusCode)
                    {
                        return new Tuple<Exception, AuthenticationResponseMessage>(new LanveriaCommsFailedException($"Rest Response error : {response.StatusCode}"), null);
                    }

                    // Decoded from the same raw string that was cached, so the hash path later
                    // returns an equivalent message.
                    var authenticationResponseMessage = response.Response.DecodeMessage<AuthenticationResponseMessage>();

                    try
                    {
                        await SetCurrentUserInfo(authenticationResponseMessage);
                    }
                    catch (Exception e)
                    {
                        LogManager.Error("Error on Save CurrentUserInfo " + e.Message);
                    }

                    return new Tuple<Exception, AuthenticationResponseMessage>(null, authenticationResponseMessage);
                }
                else
                {
                    throw new LanveriaCommsFailedException($"Auth Failed {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
                failedLoginException = ex;
            }
            finally
            {
                apiCallMeasure.Stop();
            }
            return new Tuple<Exception, AuthenticationResponseMessage>(failedLoginException, null);
        }

        /// <summary>
        /// Reads payload.db_local_key from the raw JSON; for example
        /// {"payload":{"db_local_key":"k"}} gives "k". A missing payload causes a
        /// NullReferenceException in the indexer.
        /// </summary>
        string GetDatabaseKeyFromResponse(string authResponse)
        {
            var o = JObject.Parse(authResponse);
            return o["payload"]["db_local_key"].ToString();
        }

        private bool TestDB(string databaseKey)
        {
            IDatabaseConnection dbc = Ioc.Kernel.Get<IDatabaseConnection>(new Ninject.Parameters.Parameter("databaseKey", databaseKey, false));

            try
            {
                var result = dbc.Connection.ExecuteScalar<int>("PRAGMA schema_version;");
                return true;
            }
            catch (Exception)
            {
                Ioc.Kernel.Release(dbc);
                return false;
            }
        }

        /// <summary>
        /// Writes the raw response into the app config table of the database opened with
        /// databaseKey, then saves the hash. If the database write throws, the hash is not updated.
        /// </summary>
        void SaveAuthResponse(string restResponseResponse, string hash, string databaseKey)
        {
            AppConfigSqlRepository appConfigSqlRepository = new AppConfigSqlRepository(Ioc.Kernel.Get<IDatabaseConnection>(new Ninject.Parameters.Parameter("databaseKey", databaseKey, false)));
            appConfigSqlRepository.SetLastAuthResponse(restResponseResponse);

            var databaseKeyHelper = Ioc.Get<UserTokenStore>();
            databaseKeyHelper.SaveEntry("LoginHash", hash);
        }

        /// <summary>
        /// Used purely as a guard: creating the connection with the given key either succeeds or
        /// throws LanveriaUnabletoOpenDBException. That exception is thrown after logging and
        /// reporting the key length and whether the JWT's user id equals the stored user id.
        /// </summary>
        private bool CheckOpenMainDB(string databaseKey, string token)
        {
            bool retValue = false;
            try
            {
                var dbc = Ioc.Kernel.Get<IDatabaseConnection>(new Ninject.Parameters.Parameter("databaseKey", databaseKey, false));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                LogManager.Error($"Error opening DB : size : { databaseKey.Length}, juser: { JWTTokenGetUserId(token) } suser: { GetStoredUserId() }");

                SentrySdk.CaptureException(ex);
                SentrySdk.CaptureMessage($"Error opening DB : size : { databaseKey.Length}, juser: { JWTTokenGetUserId(token) } suser: { GetStoredUserId() }", SentryLevel.Error);
                // The message ends in True or False from the user id comparison, and callers pass
                // it to SecurityContext.AppError.
                throw new LanveriaUnabletoOpenDBException($"Error opening Main DB UMatch : {JWTTokenGetUserId(token) == GetStoredUserId() }");
            }

            return retValue;
        }

        /// <summary>
        /// Returns the last auth response stored in the database opened with databaseKey.
        /// Connection failures take the same log, report and throw path as CheckOpenMainDB.
        /// </summary>
        private string GetAuthResponse(string databaseKey, string token)
        {
            AppConfigSqlRepository appConfigSqlRepository = null;

            try
            {
                appConfigSqlRepository = new AppConfigSqlRepository(Ioc.Kernel.Get<IDatabaseConnection>(new Ninject.Parameters.Parameter("databaseKey", databaseKey, false)));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                LogManager.Error($"Error opening DB : size : { databaseKey.Length}, juser: { JWTTokenGetUserId(token) } suser: { GetStoredUserId() }");
                SentrySdk.CaptureException(ex);
                SentrySdk.CaptureMessage($"Error opening DB : size : { databaseKey.Length}, juser: { JWTTokenGetUserId(token) } suser: { GetStoredUserId() }", SentryLevel.Error);
                throw new LanveriaUnabletoOpenDBException($"Error opening Main DB UMatch : {JWTTokenGetUserId(token) == GetStoredUserId() }");
            }

            return appConfigSqlRepository.GetLastAuthResponse();
        }

        /// <summary>
        /// Stored username from the token store, or an empty string if reading it throws; only used
        /// in diagnostics.
        /// </summary>
        private string GetStoredUserId()
        {
            string retVal = String.Empty;

            try
            {
                retVal = Ioc.Get<UserTokenStore>().GetUsername();
            }
            catch (Exception)
            {

                retVal = String.Empty;
            }

            return retVal;
        }

        /// <summary>
        /// Clears the cached response through the AppConfigRepository registered in Ioc, not one
        /// opened with a specific key; errors are only logged.
        /// </summary>
        void ClearAuthResponse()
        {
            try
            {
                var dbc = Ioc.Get<AppConfigRepository>();
                dbc.ClearLastAuthResponse();
            }
            catch (Exception e)
            {
                LogManager.Error("Error on ClearAuthResponse", e);
            }
        }

        /// <summary>
        /// Strips every "api_token":"…", occurrence before hashing, so responses that differ only
        /// in the issued token hash the same. Example: {"a":1,"api_token":"x","b":2} is hashed as
        /// {"a":1,"b":2}. The pattern needs a following comma, so the field is left in place when
        /// it is the last member.
        /// </summary>
        private string ComputeHashOfReauth(string authResponse)
        {
            Regex rgxApiToken = new Regex("\"api_token\":\"[^\"]*\",");
            string authResponseWithoutAPIToken = rgxApiToken.Replace(authResponse, "");
            return Md5(authResponseWithoutAPIToken);
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with BouncyCastle's MD5Digest and returns the 16-byte digest as
        /// Base64, always a 24-character string ending in "==".
        /// </summary>
        public string Md5(string input)
        {
            // step 1, calculate MD5 hash from input
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            var md5 = new MD5Digest();
            md5.BlockUpdate(inputBytes, 0, inputBytes.Length);
            var output = new byte[md5.GetDigestSize()];
            md5.DoFinal(output, 0);
            return Convert.ToBase64String(output);
        }

        /// <summary>
        /// Checks whether a token is still accepted without changing any state. It returns success,
        /// AppRequiresUpdate when the server's minimum version is newer, ValidationFailed for a
        /// rejected token, and ValidationConnectionFailure when the call or the decoding throws.
        /// </summary>
        public async Task<ValidateLoginTokenResult> ConfirmAuthentication(string token)
        {
            try
            {
                var encodedMessage =
                    new AuthenticateWithTokenRequestMessage(token, AppSupportedFeatures.AppFeaturesList).EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri(ReAuthenticationEndpoint), encodedMessage);

                var authenticationResponseMessage = response.Response.DecodeMessage<AuthenticationResponseMessage>();

                if (authenticationResponseMessage.ResponseSuccess)
                {
                    if (AppUpToDate(authenticationResponseMessage.Content.MinVersion))
                    {
                        return ValidateLoginTokenResult.ValidationSuccessResult();
                    }
                    else
                    {
                        return ValidateLoginTokenResult.AppRequiresUpdateResult();
                    }
                }

                return ValidateLoginTokenResult.ValidationFailedResult();
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
                return ValidateLoginTokenResult.ValidationConnectionFailure();
            }
        }

        /// <summary>
        /// A null or non-numeric minVersion parses as 0 and counts as up to date. Example: "42"
        /// with CurrentPlatformNumber 40 returns false, and "40" returns true.
        /// </summary>
        private bool AppUpToDate(string minVersion)
        {
            int iMin = 0;
            Int32.TryParse(minVersion, out iMin);
            return iMin <= UpgradeManager.CurrentPlatformNumber;
        }

        /// <summary>
        /// Changes the stored authentication method on a pool thread and returns false if any step
        /// throws. Automatic removes the stored login, None stores it unencrypted, and PinEntry
        /// stores it encrypted with the PIN. The method name is saved last.
        /// </summary>
        public Task<bool> SetAuthenticationMethodAsync(AuthenticationMethod method, string pin = null)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Cancels any running reauthentication session first, so it cannot later
                    // rewrite the stored login under the old method's PIN.
                    _backgroundReauthenticationCancellationToken?.Cancel();

                    if (method == AuthenticationMethod.Automatic)
                    {
                        _userTokenStore.DeleteLargeEntry("SL");
                    }

                    if (method == AuthenticationMethod.None)
                    {
                        StoreCurrentLogin(null);
                    }

                    if (method == AuthenticationMethod.PinEntry)
                    {
                        StoreCurrentLogin(pin);
                    }

                    // Saved as the enum name; GetAuthenticationMethodAsync parses it back with
                    // Enum.Parse.
                    _userTokenStore.SaveEntry("AM", method.ToString());

                    // A new session is only needed while no reauthentication has succeeded yet; it
                    // uses the newly chosen method and PIN.
                    if (!hasUptodateLogin)
                    {
                        InitiateBackgroundReauth(method, pin);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                    return false;
                }
            });
        }

        public void BeginPinLogin()
        {
            _securityContext.BeginPinLogin();
        }

        public void AbortPinLogin()
        {
            _securityContext.AbortPinLogin();
        }

        /// <summary>
        /// Silent reauthentication with the stored JWT. On success, and only when the app is up to
        /// date, the response is applied as Automatic. Failure changes no state. The cancellation
        /// source is stored so that Authenticate can make it drop its result.
        /// </summary>
        public async void BackgroundAuthenticate()
        {
            LogManager.Debug("BackgroundAuthenticate starting");

            CancellationTokenSource sessionCancellationTokenSource = new CancellationTokenSource();
            _backgroundAuthenticationCancellationToken = sessionCancellationTokenSource;

            if (HasStoredJwt())
            {
                LogManager.Debug("BackgroundAuthenticate HasStoredJwt");

                if (sessionCancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                var loginResult = await ReAuthenticateAsync(GetStoredJwt());

                // Authenticate cancels this source, so a result arriving after a foreground login
                // has started is discarded.
                if (sessionCancellationTokenSource.IsCancellationRequested)
                {
                    return;
                }

                if (loginResult?.Item2?.ResponseSuccess == true)
                {
                    LogManager.Debug("BackgroundAuthenticate success, checking if app up to date");

                    if (AppUpToDate(loginResult.Item2.Content.MinVersion))
                    {
                        LogManager.Debug("BackgroundAuthenticate success, applying context");
                        ApplyContext(loginResult.Item2, AuthenticationMethod.Automatic);
                    }
                }
                else
                {
                    LogManager.Debug("BackgroundAuthenticate failed");
                }
            }
        }

        /// <summary>
        /// Main login entry point. It cancels any background authentication, then drives the
        /// SecurityContext through Establishing to an established, failed or login-required state
        /// according to the stored method. An expired stored JWT requires a fresh login whatever
        /// the method.
        /// </summary>
        public async Task Authenticate()
        {
            _backgroundAuthenticationCancellationToken?.Cancel();

            var authMethod = await GetAuthenticationMethodAsync();
            LogManager.Debug($"Authenticate authMethod={authMethod}");

            if (HasStoredJwt() && HasExpiredJwt())
            {
                LogManager.Debug("Security context Token Has Expired");
                _securityContext.RequiresLogin();
                return;
            }

            switch (authMethod)
            {
                case AuthenticationMethod.Automatic:
                    // An established context with an up-to-date login is only marked primary
                    // authenticated, avoiding a second reauthentication.
                    if (this._securityContext.State == SecurityContext.ContextState.Established && this.hasUptodateLogin)
                    {
                        LogManager.Debug("Security context is established and has up to date login, aborting duplicate login");
                        _securityContext.MarkPrimaryAuthenticated();
                        break;
                    }

                    _securityContext.Establishing();

                    if (HasStoredJwt())
                    {
                        LogManager.Debug("Beginning automatic login, HasStoredJwt = true");

                        var loginResult = await ReAuthenticateAsync(GetStoredJwt());

                        // Failures are mapped by exception type: comms errors become
                        // CouldNotEstablish, and database-open or other errors become AppError
                        // with the exception message.
                        if (loginResult.Item1 != null)
                        {
                            switch (loginResult.Item1)
                            {
                                case LanveriaCommsFailedException lanveriaCommsFailedException:
                                    _securityContext.CouldNotEstablish();
                                    break;
                                case LanveriaUnabletoOpenDBException lanveriaUnabletoOpenDBException:
                                    _securityContext.AppError(lanveriaUnabletoOpenDBException.Message);
                                    break;
                                default:
                                    _securityContext.AppError(loginResult.Item1.Message);
                                    break;
                            }
                        }
                        else if (loginResult?.Item2?.ResponseSuccess == true)
                        {
                            LogManager.Debug("Automatic login success");
                            // Marked primary authenticated before the context is applied; if the
                            // app is too old, ApplyContextIfAppUpToDate then switches the context
                            // to AppRequiresUpdate.
                            _securityContext.MarkPrimaryAuthenticated();
                            ApplyContextIfAppUpToDate(loginResult.Item2, authMethod);
                        }
                        else
                        {
                            _securityContext.CouldNotEstablish();
                        }
                    }
                    else
                    {
                        _securityContext.RequiresLogin();
                    }
                    break;

                // PinEntry needs the stored login; the context is set to Establishing and a PIN
                // prompt begins, and ApplyPinLoginAsync is the method that decrypts the stored
                // login with a PIN.
                case AuthenticationMethod.PinEntry:
                    if (HasStoredLogin())
                    {
                        LogManager.Debug("Beginning pin login");
                        _securityContext.Establishing();
                        BeginPinLogin();
                    }
                    else
                    {
                        // Without a stored login, the credentials, stored login, salt and method
                        // are all wiped before requiring a login.
                        ResetCachedLogin();
                        _securityContext.RequiresLogin();
                    }
                    break;
                // None means the stored login is unencrypted and can be applied without user
                // input.
                case AuthenticationMethod.None:
                    if (HasStoredLogin())
                    {
                        LogManager.Debug("Beginning pin login");
                        if (this._securityContext.State == SecurityContext.ContextState.Established && this.hasUptodateLogin)
                        {
                            LogManager.Debug("Security context is Established");
                            // Rewrites the stored login unencrypted from the current context
                            // before marking it primary authenticated.
                            StoreCurrentLogin(null);
                            _securityContext.MarkPrimaryAuthenticated();
                        }
                        else
                        {
                            _securityContext.Establishing();
                            // Started without awaiting; its failures are reported through the
                            // SecurityContext inside ApplyStoredLoginAsync.
                            ApplyStoredLoginAsync();
                        }
                    }
                    else
                    {
                        ResetCachedLogin();
                        _securityContext.RequiresLogin();
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the response only when the app meets the server's minimum version, otherwise
        /// puts the context into AppRequiresUpdate.
        /// </summary>
        private void ApplyContextIfAppUpToDate(AuthenticationResponseMessage authenticationResponseMessage, AuthenticationMethod authMethod, string pin = null)
        {
            if (AppUpToDate(authenticationResponseMessage.Content.MinVersion))
            {
                ApplyContext(authenticationResponseMessage, authMethod, pin);
            }
            else
            {
                _securityContext.AppRequiresUpdate();
            }
        }

        private string GetStoredJwt()
        {
            return _userTokenStore.GetPassword();
        }

        /// <summary>
        /// Reads the "AM" entry on a pool thread. A missing entry or one that fails to parse gives
        /// Automatic; for example "PinEntry" gives PinEntry.
        /// </summary>
        public Task<AuthenticationMethod> GetAuthenticationMethodAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    var storedAuthMethod = _userTokenStore.GetEntry("AM");
                    return storedAuthMethod != null ? (AuthenticationMethod)Enum.Parse(typeof(AuthenticationMethod), storedAuthMethod) : AuthenticationMethod.Automatic;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                }

                return AuthenticationMethod.Automatic;
            });
        }

        /// <summary>
        /// True only when both the stored username and password are non-empty; the password holds
        /// the JWT used for reauthentication.
        /// </summary>
        public bool HasStoredJwt()
        {
            try
            {
                return !string.IsNullOrEmpty(_userTokenStore.GetUsername()) && !string.IsNullOrEmpty(_userTokenStore.GetPassword());
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// True when the "SL" stored login exists; read errors count as absent.
        /// </summary>
        public bool HasStoredLogin()
        {
            try
            {
                return _userTokenStore.HasLargeEntry("SL");
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// A token that cannot be checked is logged and treated as not expired.
        /// </summary>
        public bool JWTTokenHasExpired(string token)
        {
            bool hasExpired = false;

            try
            {
                hasExpired = JsonWebToken.ExpiredToken(token);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
            return hasExpired;
        }

        /// <summary>
        /// Reads the claims with JsonWebToken.Decode with verification off and returns user_id as a
        /// string. The result is empty when the claim is absent, null, unconvertible or the token
        /// cannot be decoded.
        /// </summary>
        public string JWTTokenGetUserId(string token)
        {
            string retVal = string.Empty;

            try
            {
                var json = JsonWebToken.Decode(token, String.Empty, false);
                Dictionary<string, object> returnedRule = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                if (returnedRule.ContainsKey("user_id"))
                {
                    if (returnedRule["user_id"] != null)
                    {
                        try
                        {
                            retVal = Convert.ToString(returnedRule["user_id"]);
                        }
                        catch (Exception)
                        {
                            retVal = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return retVal;
        }

        /// <summary>
        /// True when the exp claim, in Unix seconds, is 30 days or less in the future, or already
        /// past. Example: exp 10 days ahead gives true, and 45 days ahead gives false. A missing,
        /// null, zero or non-Int32 exp gives false, as does a token that fails to decode.
        /// </summary>
        public bool JWTTokenNeedsRenewal(string token)
        {
            bool retValue = false;

            try
            {
                var json = JsonWebToken.Decode(token, String.Empty, false);
                Dictionary<string, object> returnedRule = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                if (returnedRule.ContainsKey("exp"))
                {
                    if (returnedRule["exp"] != null)
                    {
                        int iUnix = 0;

                        try
                        {
                            iUnix = Convert.ToInt32(returnedRule["exp"]);
                        }
                        catch (Exception)
                        {
                            iUnix = 0;
                        }

                        if (iUnix == 0)
                        {
                            return false;
                        }

                        DateTime dt = DateTimeHelper.UnixTimestampToDateTime(iUnix);

                        if (dt.AddDays(-30) <= DateTime.Now)
                        {
                            retValue = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return retValue;
        }

        /// <summary>
        /// False when no JWT is stored or the check throws; otherwise reports whether the stored
        /// JWT has expired.
        /// </summary>
        public bool HasExpiredJwt()
        {
            bool hasExpired = false;
            try
            {
                if (HasStoredJwt())
                {
                    return JsonWebToken.ExpiredToken(GetStoredJwt());
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }

            return hasExpired;
        }

        /// <summary>
        /// UTF-8 decode of the whole array; a null array throws ArgumentNullException.
        /// </summary>
        private static string GetString(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }

            return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Converts base64url to standard Base64 and restores padding before decoding. Example: a
        /// 6-character input has length % 4 == 2 and gets "==" to reach 8. A remainder of 1 can
        /// never be valid and throws.
        /// </summary>
        public static byte[] Base64UrlDecode(string input)
        {
            string output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding

            switch (output.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2: output += "=="; break; // Two pad chars
                case 3: output += "="; break; // One pad char
                default:
                    throw new System.Exception("Illegal base64url string!");
            }
            return Convert.FromBase64String(output);
        }

        /// <summary>
        /// Applies the unencrypted stored login on a pool thread, returning true when it was
        /// applied or handed to AppRequiresUpdate. Applying it as None stores the login again and
        /// starts a background reauthentication. On failure, the exception type sets the context to
        /// CouldNotEstablish or AppError and false is returned.
        /// </summary>
        public Task<bool> ApplyStoredLoginAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    var decodedMessage = _userTokenStore.GetLargeEntry("SL").DecodeMessage<AuthenticationResponseMessage>();
                    // Only checks that the stored database key still opens the main database;
                    // LanveriaUnabletoOpenDBException leads to AppError with its message.
                    var dbc = CheckOpenMainDB(decodedMessage.Content.DatabaseKey, decodedMessage.Content.ApiToken);

                    ApplyContextIfAppUpToDate(decodedMessage, AuthenticationMethod.None);

                    return true;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);

                    switch (ex)
                    {
                        case LanveriaCommsFailedException lanveriaCommsFailedException:
                            _securityContext.CouldNotEstablish();
                            break;
                        case LanveriaUnabletoOpenDBException lanveriaUnabletoOpenDBException:
                            _securityContext.AppError(lanveriaUnabletoOpenDBException.Message);
                            break;
                        default:
                            _securityContext.AppError(ex.Message);
                            break;
                    }
                    return false;
                }
            });
        }

        /// <summary>
        /// Unlocks the stored login with a PIN on a pool thread. Decryption runs only when both a
        /// PIN and a stored salt exist; the key is rederived from them and the message decrypted in
        /// SymmetricCTR mode. Failures map to context states as in ApplyStoredLoginAsync.
        /// </summary>
        public Task<bool> ApplyPinLoginAsync(string pin)
        {
            return Task.Run(() =>
            {
                try
                {
                    var encryptedMessage = _userTokenStore.GetLargeEntry("SL");

                    if (pin != null)
                    {
                        var salt = _userTokenStore.GetEntry("LS");

                        if (salt != null)
                        {
                            var key = Ioc.Get<KeyDerivationProvider>().RecreateDerivedSymmetricKey(pin, salt);

                            encryptedMessage = LanveriaSymmetricEncryption.DecryptString(encryptedMessage, key.CipherBase64String, EncryptionKey.EncryptionKeyType.SymmetricCTR);
                        }
                    }

                    // Decoding runs first even when the context already holds a response, so a
                    // failing decode ends in the catch either way.
                    AuthenticationResponseMessage msg = encryptedMessage.DecodeMessage<AuthenticationResponseMessage>();
                    // If the context already has its original response, that is used instead and
                    // the stored login is re-encrypted under this PIN.
                    if (_securityContext.OriginalResponse != null)
                    {
                        StoreCurrentLogin(pin);
                        msg = _securityContext.OriginalResponse;
                    }

                    _securityContext.Establishing();

                    // The database key must open the main database before the context is applied.
                    var dbc = CheckOpenMainDB(msg.Content.DatabaseKey, msg.Content.ApiToken);

                    ApplyContextIfAppUpToDate(msg, AuthenticationMethod.PinEntry, pin);
                    return true;
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);

                    switch (ex)
                    {
                        case LanveriaCommsFailedException lanveriaCommsFailedException:
                            _securityContext.CouldNotEstablish();
                            break;
                        case LanveriaUnabletoOpenDBException lanveriaUnabletoOpenDBException:
                            _securityContext.AppError(lanveriaUnabletoOpenDBException.Message);
                            break;
                        default:
                            _securityContext.AppError(ex.Message);
                            break;
                    }
                    return false;
                }
            });
        }

        /// <summary>
        /// Saves msg unencrypted as the stored login, logging instead of rethrowing storage errors.
        /// </summary>
        void StoreLogin(AuthenticationResponseMessage msg)
        {
            try
            {
                _userTokenStore.SaveLargeEntry("SL", msg.EncodeMessage());
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Serializes the context's original response into the "SL" entry. With a PIN, a newly
        /// derived key encrypts it and its salt is saved as "LS", because ApplyPinLoginAsync needs
        /// the same salt to rederive the key. Without a PIN the message is stored in plain
        /// encoding. Any error, including a missing original response, is only logged.
        /// </summary>
        private void StoreCurrentLogin(string pin = null)
        {
            try
            {
                _pin = pin;

                var encodedMessage = _securityContext.OriginalResponse.EncodeMessage();

                if (pin != null)
                {
                    var key = Ioc.Get<KeyDerivationProvider>().DeriveSymmetricKey(pin);

                    encodedMessage = LanveriaSymmetricEncryption.EncryptString(encodedMessage, key.CipherBase64String, EncryptionKey.EncryptionKeyType.SymmetricCTR);
                    _userTokenStore.SaveEntry("LS", key.SaltBase64String);
                }

                _userTokenStore.SaveLargeEntry("SL", encodedMessage);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Requests an emailed login token. Success returns Succeeded; otherwise the first error
        /// whose Code or Error is mapped decides the reason. Unmapped errors, a null decode and
        /// exceptions all end as UnexpectedFailure.
        /// </summary>
        public async Task<GenerateLoginTokenResult> GenerateEmailToken(string emailAddress)
        {
            try
            {
                var encodedMessage = new GenerateEmailTokenRequestMessage(emailAddress).EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri(GenerateTokenEmailEndpoint), encodedMessage);

                var generateEmailTokenResponse = response.Response.DecodeMessage<GenerateEmailTokenResponseMessage>();

                if (generateEmailTokenResponse != null)
                {
                    if (generateEmailTokenResponse.ResponseSuccess)
                    {
                        return new GenerateLoginTokenResult(true, GenerateLoginTokenResult.FailureReason.Succeeded);
                    }

                    foreach (var message in generateEmailTokenResponse.GetAllErrors())
                    {
                        if (_generateTokenFailureCodes.ContainsKey(message.Code))
                        {
                            return new GenerateLoginTokenResult(false, _generateTokenFailureCodes[message.Code]);
                        }

                        if (_generateTokenFailureCodes.ContainsKey(message.Error))
                        {
                            return new GenerateLoginTokenResult(false, _generateTokenFailureCodes[message.Error]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return new GenerateLoginTokenResult(false, GenerateLoginTokenResult.FailureReason.UnexpectedFailure);
        }

        /// <summary>
        /// Same flow as GenerateEmailToken against the SMS endpoint; the argument is passed
        /// unchanged to the SMS request message.
        /// </summary>
        public async Task<GenerateLoginTokenResult> GenerateSmsToken(string emailAddress)
        {
            try
            {
                var encodedMessage = new GenerateSmsTokenRequestMessage(emailAddress).EncodeMessage();

                var response = await _apiClient.PostAsyncWithRetry(new Uri(GenerateTokenSmsEndpoint), encodedMessage);

                var generateSmsTokenResponse = response.Response.DecodeMessage<GenerateSmsTokenResponseMessage>();

                if (generateSmsTokenResponse != null)
                {
                    if (generateSmsTokenResponse.ResponseSuccess)
                    {
                        return new GenerateLoginTokenResult(true, GenerateLoginTokenResult.FailureReason.Succeeded);
                    }

                    foreach (var message in generateSmsTokenResponse.GetAllErrors())
                    {
                        if (_generateTokenFailureCodes.ContainsKey(message.Code))
                        {
                            return new GenerateLoginTokenResult(false, _generateTokenFailureCodes[message.Code]);
                        }

                        if (_generateTokenFailureCodes.ContainsKey(message.Error))
                        {
                            return new GenerateLoginTokenResult(false, _generateTokenFailureCodes[message.Error]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return new GenerateLoginTokenResult(false, GenerateLoginTokenResult.FailureReason.UnexpectedFailure);
        }

        /// <summary>
        /// Exchanges an emailed token for a login. A success for a user different from the locally
        /// saved one is refused. Otherwise the cached hash and user info are reset, the new user is
        /// recorded, and the response is applied as Automatic when the app is up to date. Mapped
        /// error codes give specific failures; any other outcome gives ValidationFailedResult.
        /// </summary>
        public async Task<ValidateLoginTokenResult> AuthenticateEmailToken(string emailAddress, string token)
        {
            try
            {
                //trim user credentials to accomodate autocorrect discrepancies
                emailAddress = emailAddress.Trim();
                token = token.Trim();

                var encodedMessage = new AuthenticateWithEmailTokenRequestMessage(emailAddress, token).EncodeMessage();

                var restResponse = await _apiClient.PostAsyncWithRetry(new Uri(ValidateTokenEmailEndpoint), encodedMessage);

                var authenticationResponseMessage = restResponse.Response.DecodeMessage<AuthenticationResponseMessage>();

                if (authenticationResponseMessage.ResponseSuccess)
                {
                    // Errors while loading the saved user are swallowed, so the login continues as
                    // if no user were saved.
                    try
                    {
                        CurrentUserInfo cui = await CurrentUserInfo.LoadUserInfo();
                        if (cui != null)
                        {
                            if (cui.UserId != authenticationResponseMessage.Content.UserId)
                            {
                                SentrySdk.CaptureMessage("Email Login with different Users : DBUser:" + cui.UserId + " LoginUser:" + authenticationResponseMessage.Content.UserId, SentryLevel.Info);
                                LogManager.Error("Email Login with different Users : DBUser:" + cui.UserId + " LoginUser:" + authenticationResponseMessage.Content.UserId);
                                return ValidateLoginTokenResult.ValidationFailedDifferentUser();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        UserTokenStore databaseKeyHelper = Ioc.Get<UserTokenStore>();
                        databaseKeyHelper.DeleteEntry("LoginHash");
                        CurrentUserInfo.ClearUserInfo();
                        LogManager.Debug("User:" + authenticationResponseMessage.Content.UserId);
                        await SetCurrentUserInfo(authenticationResponseMessage);
                        // Stores an empty cached response and hash in the database named by this
                        // response's key. ReAuthenticateAsync treats the empty response as absent,
                        // so the next automatic login does a full reauthentication.
                        SaveAuthResponse("", "", GetDatabaseKeyFromResponse(restResponse.Response));
                    }
                    catch (Exception e)
                    {
                        LogManager.Error("Error on Clear AuthDetails " + e.Message);
                    }

                    if (AppUpToDate(authenticationResponseMessage.Content.MinVersion))
                    {
                        LogManager.Debug("Reauthentication success");

                        // Applied as Automatic, so no stored login is written and no background
                        // reauthentication starts.
                        ApplyContext(authenticationResponseMessage, AuthenticationMethod.Automatic);

                        return ValidateLoginTokenResult.ValidationSuccessResult();
                    }
                    else
                    {
                        return ValidateLoginTokenResult.AppRequiresUpdateResult();
                    }
                }

                foreach (var message in authenticationResponseMessage.GetAllErrors())
                {
                    if (_authenticateTokenFailureCodes.ContainsKey(message.Code))
                    {
                        return _authenticateTokenFailureCodes[message.Code];
                    }

                    if (_authenticateTokenFailureCodes.ContainsKey(message.Error))
                    {
                        return _authenticateTokenFailureCodes[message.Error];
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
            }

            return ValidateLoginTokenResult.ValidationFailedResult();
        }

        /// <summary>
        /// Same as AuthenticateEmailToken for SMS, except that loading the saved user is not
        /// guarded. An exception there reaches the outer catch and yields ValidationFailedResult.
        /// </summary>
        public async Task<ValidateLoginTokenResult> AuthenticateSmsToken(string mobileNumber, string token)
        {
            try
            {
                //trim user credentials to accomodate autocorrect discrepancies
                mobileNumber = mobileNumber.Trim();
                token = token.Trim();

                var encodedMessage = new AuthenticateWithSmsTokenRequestMessage(mobileNumber, token).EncodeMessage();

                var restResponse = await _apiClient.PostAsyncWithRetry(new Uri(ValidateTokenSmsEndpoint), encodedMessage);

                var authenticationResponseMessage = restResponse.Response.DecodeMessage<AuthenticationResponseMessage>();

                if (authenticationResponseMessage.ResponseSuccess)
                {
                    CurrentUserInfo cui = await CurrentUserInfo.LoadUserInfo();
                    if (cui != null)
                    {
                        if (cui.UserId != authenticationResponseMessage.Content.UserId)
                        {
                            SentrySdk.CaptureMessage("SMS Login with different Users : DBUser:" + cui.UserId + " LoginUser:" + authenticationResponseMessage.Content.UserId, SentryLevel.Info);
                            LogManager.Error("SMS Login with different Users : DBUser:" + cui.UserId + " LoginUser:" + authenticationResponseMessage.Content.UserId);
                            return ValidateLoginTokenResult.ValidationFailedDifferentUser();
                        }
                    }

                    try
                    {
                        UserTokenStore databaseKeyHelper = Ioc.Get<UserTokenStore>();
                        databaseKeyHelper.DeleteEntry("LoginHash");
                        CurrentUserInfo.ClearUserInfo();
                        LogManager.Debug("User:" + authenticationResponseMessage.Content.UserId);
                        await SetCurrentUserInfo(authenticationResponseMessage);
                        SaveAuthResponse("", "", GetDatabaseKeyFromResponse(restResponse.Response));
                    }
                    catch (Exception e)
                    {
                        LogManager.Error("Error on Clear AuthDetails " + e.Message);
                    }

                    if (AppUpToDate(authenticationResponseMessage.Content.MinVersion))
                    {
                        LogManager.Debug("Reauthentication success");

                        ApplyContext(authenticationResponseMessage, AuthenticationMethod.Automatic);

                        return ValidateLoginTokenResult.ValidationSuccessResult();
                    }
                    else
                    {
                        return ValidateLoginTokenResult.AppRequiresUpdateResult();
                    }
                }

                foreach (var message in authenticationResponseMessage.GetAllErrors())
                {
                    if (_authenticateTokenFailureCodes.ContainsKey(message.Code))
                    {
                        return _authenticateTokenFailureCodes[message.Code];
                    }

                    if (_authenticateTokenFailureCodes.ContainsKey(message.Error))
                    {
                        return _authenticateTokenFailureCodes[message.Error];
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
            }

            return ValidateLoginTokenResult.ValidationFailedResult();
        }

        /// <summary>
        /// Delegates the call to the registration object. A null response is a connection failure,
        /// and success maps to success. Failures are matched on the first error's Error text. An
        /// empty error list makes the index throw, which the catch reports as a connection failure.
        /// </summary>
        public async Task<ValidateRegistrationTokenResult> ValidateEmailRegistrationToken(EmailRegistration emailRegistration)
        {
            try
            {
                var response = await emailRegistration.Validate(_apiClient, ValidateEmailRegistrationTokenEndpoint);

                if (response == null)
                {
                    return ValidateRegistrationTokenResult.ValidationConnectionFailure();
                }

                if (response.ResponseSuccess)
                {
                    return ValidateRegistrationTokenResult.ValidationSuccessResult();
                }

                if (this._validateRegistrationResults.ContainsKey(response.GetAllErrors()[0].Error))
                {
                    return this._validateRegistrationResults[response.GetAllErrors()[0].Error];
                }

                return ValidateRegistrationTokenResult.ValidationFailedInvalidToken();
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
                return ValidateRegistrationTokenResult.ValidationConnectionFailure();
            }
        }

        public async Task<ValidateRegistrationTokenResult> ValidateSmsRegistrationToken(SmsRegistration smsRegistration)
        {
            try
            {
                var response = await smsRegistration.Validate(_apiClient, ValidateSmsRegistrationTokenEndpoint);

                if (response == null)
                {
                    return ValidateRegistrationTokenResult.ValidationConnectionFailure();
                }

                if (response.ResponseSuccess)
                {
                    return ValidateRegistrationTokenResult.ValidationSuccessResult();
                }

                if (this._validateRegistrationResults.ContainsKey(response.GetAllErrors()[0].Error))
                {
                    return this._validateRegistrationResults[response.GetAllErrors()[0].Error];
                }

                return ValidateRegistrationTokenResult.ValidationFailedInvalidToken();
            }
            catch (Exception ex)
            {
                LogManager.Warning(ex.Message);
                LogManager.Debug("Reauthentication call failed, retry count exceeded");
                return ValidateRegistrationTokenResult.ValidationConnectionFailure();
            }
        }

        /// <summary>
        /// Always returns the email registration endpoint.
        /// </summary>
        public string GetRegistrationEndpoint()
        {
            return EmailRegistrationEndpoint;
        }

        /// <summary>
        /// Submits the email registration; exceptions from the call become
        /// FailedRegistrationConnection, and responses go through ProcessRegistrationResult.
        /// </summary>
        public async Task<RegistrationResult> Register(EmailRegistration emailRegistration)
        {
            try
            {
                var authenticationResponseMessage = await emailRegistration.Submit(_apiClient, EmailRegistrationEndpoint);
                return ProcessRegistrationResult(authenticationResponseMessage);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return RegistrationResult.FailedRegistrationConnection;
            }
        }

        public async Task<RegistrationResult> Register(SmsRegistration smsRegistration)
        {
            try
            {
                var authenticationResponseMessage = await smsRegistration.Submit(_apiClient, SmsRegistrationEndpoint);
                return ProcessRegistrationResult(authenticationResponseMessage);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return RegistrationResult.FailedRegistrationConnection;
            }
        }

        /// <summary>
        /// A failed response maps its first error through _registerFailureCodes or becomes
        /// FailedRegistrationTokenInvalid. A successful one is applied as an Automatic login. A
        /// null response throws inside the try and yields FailedRegistrationConnection.
        /// </summary>
        RegistrationResult ProcessRegistrationResult(AuthenticationResponseMessage response)
        {
            try
            {
                if (!response.ResponseSuccess)
                {
                    if (response.HasErrors() && this._registerFailureCodes.ContainsKey(response.GetAllErrors()[0].Error))
                    {
                        return this._registerFailureCodes[response.GetAllErrors()[0].Error];
                    }

                    return RegistrationResult.FailedRegistrationTokenInvalid;
                }

                ApplyContext(response, AuthenticationMethod.Automatic);

                return RegistrationResult.RegisteredAndAuthenticated;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return RegistrationResult.FailedRegistrationConnection;
            }
        }

        /// <summary>
        /// Ends the session, then starts Authenticate without awaiting it, so the stored method
        /// decides how the user logs in again.
        /// </summary>
        public void ExpireLogin()
        {
            _securityContext.TerminateSession();
            Authenticate();
        }

        public void InitiateLogoutByUser()
        {
            Logout(LogoutReason.UserInitiated);
        }

        /// <summary>
        /// Order: end the session, wipe stored credentials, login, salt and method, clear the
        /// cached hash and response, then publish LoggedOut with the reason's enum name, e.g.
        /// "UserInitiated".
        /// </summary>
        private void Logout(LogoutReason reason)
        {
            _securityContext.TerminateSession();
            ResetCachedLogin();
            ClearAuthDetails();
            EventBus?.Publish(new LoggedOut(reason.ToString()));
        }

        /// <summary>
        /// Deletes the stored hash and clears the cached response; any error is logged, not thrown.
        /// </summary>
        public void ClearAuthDetails()
        {
            try
            {
                var databaseKeyHelper = Ioc.Get<UserTokenStore>();
                databaseKeyHelper.DeleteEntry("LoginHash");
                ClearAuthResponse();
            }
            catch (Exception e)
            {
                LogManager.Error("Error on Clear AuthDetails " + e.Message);
            }
        }

        /// <summary>
        /// Removes every persisted login artefact; the next GetAuthenticationMethodAsync no longer
        /// finds the saved method name.
        /// </summary>
        public void ResetCachedLogin()
        {
            try
            {
                _userTokenStore.DeleteCredentials();
                _userTokenStore.DeleteLargeEntry("SL");
                _userTokenStore.DeleteEntry("LS");
                _userTokenStore.DeleteEntry("AM");
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void LogoutDueToReauthenticationFailure()
        {
            Logout(LogoutReason.ReauthenticationFailed);
        }

        public void LogoutDueToDifferentUser()
        {
            Logout(LogoutReason.DifferentUser);
        }

        /// <summary>
        /// Reason sent with the LoggedOut event as its enum name.
        /// </summary>
        public enum LogoutReason
        {
            UserInitiated,
            ReauthenticationFailed,
            DifferentUser
        }
    }
}

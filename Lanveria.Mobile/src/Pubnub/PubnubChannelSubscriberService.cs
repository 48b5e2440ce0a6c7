/*
 * Keeps one long-polling subscription to PubNub channel groups alive for a mobile client and
 * forwards each received message to a single callback. Connect resets the shared
 * SubscriberInternalState and starts SubscribePerpetual on a worker thread. That loop picks one of
 * three request methods per iteration, feeds each returned timetoken into the next URI, counts
 * consecutive failures and moves State between Connecting, Connected and Disconnected. Foreground
 * changes and internet-monitor events call RestartCurrentRequest, which aborts the in-flight poll
 * so the loop reissues it with the timeout for the current mode. Disconnect, called by the user or
 * by the loop when it ends, cancels both the loop and the pending request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Application;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Pubnub
{
    public class PubnubChannelSubscriberService : ChannelSubscriberService
    {
        private readonly InternetConnectionMonitor _internetConnectionMonitor;
        private readonly SecurityContext _securityContext;
        private readonly UserInterfaceState _userInterfaceState;
        /// <summary>
        /// Parsed once from the constructor's string; it only decides whether V2 subscribes go
        /// through HttpWebRequest (Hipaa) or HttpClient.
        /// </summary>
        private MobileEnvironment _environment;
        /// <summary>
        /// Set when the app returns from background; it lets the first failed request afterwards
        /// show Connecting at once, instead of waiting for a second consecutive failure.
        /// </summary>
        private bool _firstRequestAfterGoingForeground;

        /// <summary>
        /// Starts in foreground mode so GetRequestTimeout has a sensible value before Connect;
        /// Connect calls Reset, which overwrites the mode with the UI's actual foreground state.
        /// </summary>
        private SubscriberInternalState _internalState = new SubscriberInternalState
        {
            ForegroundMode = true
        };

        private SubscriberState _state = SubscriberState.Disconnected;

        public PubnubChannelSubscriberService(InternetConnectionMonitor internetConnectionMonitor,
            SecurityContext securityContext, UserInterfaceState userInterfaceState, string environment)
        {
            _internetConnectionMonitor = internetConnectionMonitor;
            _securityContext = securityContext;
            _userInterfaceState = userInterfaceState;
            // Plain assignment, so this instance replaces any handler already stored on the shared
            // UserInterfaceState.
            _userInterfaceState.OnIsInForegroundChanged = SetForegroundMode;
            // Enum.Parse is case-sensitive here and throws ArgumentException if the string names
            // no MobileEnvironment member, so construction fails on a bad setting.
            _environment = (MobileEnvironment)Enum.Parse(typeof(MobileEnvironment), environment);
        }

        public Action OnConnected { get; set; }

        public Action OnConnecting { get; set; }

        public Action OnDisconnected { get; set; }

        public Action<PubNubMessage> OnMessageReceived { get; set; }

        /// <summary>
        /// Only writes through this setter raise the callbacks; the places that assign _state
        /// directly (Connect and the catch blocks) change the value silently.
        /// </summary>
        public SubscriberState State
        {
            get => _state;
            set
            {
                var originalState = _state;
                _state = value;
                // Callbacks fire only on an actual change, so the second Disconnect that follows
                // the loop's own Disconnect raises OnDisconnected no extra time.
                if (originalState != _state)
                {
                    LogManager.Debug($"Pubnub Subscriber changed state from {originalState} to {_state}");

                    if (_state == SubscriberState.Connected)
                        OnConnected?.Invoke();
                    if (_state == SubscriberState.Connecting)
                        OnConnecting?.Invoke();
                    if (_state == SubscriberState.Disconnected)
                        OnDisconnected?.Invoke();
                }
            }
        }

        /// <summary>
        /// Called by UserInterfaceState on each foreground change; the restart is forced, so the
        /// pending long poll is dropped even if it began moments ago, and the next poll uses the
        /// timeout for the new mode.
        /// </summary>
        public void SetForegroundMode(bool isForeground)
        {
            try
            {
                LogManager.Debug($"Pubnub Subscriber changed foreground mode to {isForeground}");
                // True only on a background-to-foreground transition; going to background, or
                // repeating foreground, leaves the flag as it was.
                if (!_internalState.ForegroundMode & isForeground)
                    _firstRequestAfterGoingForeground = true;

                _internalState.ForegroundMode = isForeground;
                RestartCurrentRequest(isForeground);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Starts a new session: a fresh SessionId, timetoken 0 and zero retries, then the
        /// background loop and the network listeners. _state is set directly, so no OnConnecting
        /// fires for this first step.
        /// </summary>
        public void Connect()
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber Connecting");

                // The guard accepts only the Disconnected state; the exception is caught just
                // below and logged rather than returned to the caller.
                if (_state != SubscriberState.Disconnected)
                    throw new Exception("Already connecting");

                _internalState.Reset(_userInterfaceState.IsInForeground);
                _state = SubscriberState.Connecting;

                _internalState.SubscribeCancellationTokenSource = new CancellationTokenSource();
                // SubscribePerpetual is async void, so nothing awaits it here; all of its failures
                // are caught and logged inside the loop.
                Task.Run(() => { SubscribePerpetual(_securityContext.ChannelGroupId); });

                // Listeners are attached after the loop starts; Disconnect detaches them, and
                // removing a handler that is not attached does nothing.
                _internetConnectionMonitor.OnConnected += RestartCurrentRequest;
                _internetConnectionMonitor.OnDisconnected += RestartCurrentRequest;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                _state = SubscriberState.Disconnected;
            }
        }

        public void Disconnect()
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber Disconnecting");

                _internetConnectionMonitor.OnConnected -= RestartCurrentRequest;
                _internetConnectionMonitor.OnDisconnected -= RestartCurrentRequest;

                // Cancelling the loop token first means that once the aborted request below
                // returns, the loop's cancellation check breaks out instead of polling again.
                _internalState.SubscribeCancellationTokenSource?.Cancel();
                _internalState.CancelCurrentRequest();

                State = SubscriberState.Disconnected;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Parses one subscribe body and returns its timetoken for the next request. Messages are
        /// delivered on a separate task so the loop can reissue the long poll at once. An
        /// unparsable timetoken gives 0 from TryParse, and any exception also gives 0, the same
        /// value Reset starts from.
        /// </summary>
        private long ProcessResponse(HttpSubscribeResponse httpResponse)
        {
            try
            {
                var response = JsonConvert.DeserializeObject<PubnubSubscribeResponse>(httpResponse.Message);

                long.TryParse(response.Metadata.TimeToken, out var lastTimeToken);
                LogManager.Debug(
                    $"Pubnub Subscriber received {response.Messages.Count} message(s) from pubnub, with timetoken {response.Metadata.TimeToken}");

                // Delivery is not awaited, so callbacks from one response may still be running
                // when the next response's batch starts on another task.
                Task.Run(async () =>
                {
                    try
                    {
                        foreach (var message in response.Messages)
                        {
                            LogManager.Debug("Pubnub Subscriber forwarding message with time token " +
                                             message.PublishTimeTokenMetadata.TimeToken);
                            var pubNubMessage = new PubNubMessage(message.Channel,
                                message.Payload.ToString(), message.PublishTimeTokenMetadata.TimeToken);

                            OnMessageReceived?.Invoke(pubNubMessage);
                            // Spaces delivery out: a batch of 5 messages takes at least 100 ms to
                            // hand over.
                            await Task.Delay(20); //to give ui chrun a chance to catch up
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                        _state = SubscriberState.Disconnected;
                    }
                });

                return lastTimeToken;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return 0;
            }
        }

        /// <summary>
        /// Static, so the guard is shared by every instance in the process: while one loop runs,
        /// any other SubscribePerpetual call returns without doing anything.
        /// </summary>
        private static int _subscriptionActive = 0;

        private async void SubscribePerpetual(string channelGroupId)
        {
            try
            {
                // Exchange writes 1 and returns the old value, so exactly one caller sees 0 and
                // enters; the finally block below puts 0 back.
                var initiallyActive = Interlocked.Exchange(ref _subscriptionActive, 1);
                if (initiallyActive == 0)
                    try
                    {
                        while (_internalState.SubscribeCancellationTokenSource != null &&
                               !_internalState.SubscribeCancellationTokenSource.IsCancellationRequested)
                        {
                            LogManager.Debug(
                                $"Pubnub Subscriber Request Starting, State={State}, foreground mode = {_internalState?.ForegroundMode}, internet={_internetConnectionMonitor?.ConnectionState}, timeout = {GetRequestTimeout()}, timetoken={_internalState.LastTimeToken}");

                            HttpSubscribeResponse response;
                            // Skipped on the first pass, when TimeOfLastSubscribe is still null. A
                            // gap over 20 minutes between polls, for instance after the process
                            // was suspended, ends the session instead of resuming it.
                            if (_internalState.TimeOfLastSubscribe != null &&
                                DateTime.Now - _internalState.TimeOfLastSubscribe > TimeSpan.FromMinutes(20))
                            {
                                LogManager.Debug(
                                    $"Pubnub Subscriber disconnecting, Period since last subscribe is longer than 20 minutes, connection wasn't terminated for some reason. TimeOfLastSubscribe={_internalState.TimeOfLastSubscribe}");
                                break;
                            }

                            LogManager.Debug("Pubnub Subscriber Request checking internet connection");

                            // Without a connection no request is made; the wait plus the synthetic
                            // error count as one failed attempt, so a long enough outage reaches
                            // MaxSubscribeRetries and ends the subscription.
                            if (_internetConnectionMonitor?.ConnectionState == InternetConnectionStates.Connected)
                            {
                                LogManager.Debug(
                                    "Pubnub Subscriber Request checking the version of subscribe logic");
                                // V2 is chosen if any network lists the subscriptionv2 preview
                                // feature; the flag is stored so CancelCurrentRequest knows to
                                // cancel the HttpClient token as well.
                                if (_securityContext.Networks.Any(n =>
                                    n.PreviewFeatures?.Contains("subscriptionv2") ?? false))
                                {
                                    LogManager.Debug(
                                        "Pubnub Subscriber Request setting version 2 subscription logic");
                                    _internalState.isV2Subscribe = true;
                                    if (_environment == MobileEnvironment.Hipaa)
                                        response = await SubscribeV2_WebRequest(
                                            GenerateSubscribeUri(channelGroupId));
                                    else
                                        response = await SubscribeV2_HttpClient(
                                            GenerateSubscribeUri(channelGroupId));
                                }
                                else
                                {
                                    LogManager.Debug(
                                        "Pubnub Subscriber Request setting version 1 subscription logic");
                                    _internalState.isV2Subscribe = false;
                                    response = await Subscribe(GenerateSubscribeUri(channelGroupId));
                                }
                            }
                            else
                            {
                                LogManager.Debug(
                                    "Pubnub Subscriber skipping due to no internet connection");
                                await Task.Delay(PubnubSettings.SubscriberInternetConnectionCheckInterval);
                                response = HttpSubscribeResponse.Error();
                            }

                            LogManager.Debug(
                                $"Pubnub Subscriber Request result is null = {response == null}, SubscribeCancellationTokenSource.IsCancellationRequested= {_internalState.SubscribeCancellationTokenSource.IsCancellationRequested}");
                            // A cancelled session is checked after each request returns, which is
                            // how Disconnect and RestartCurrentRequest's five-minute rule end the
                            // loop.
                            if (response == null || _internalState.SubscribeCancellationTokenSource
                                .IsCancellationRequested)
                                break;

                            // Error results come from failed requests or from being offline;
                            // normal long-poll timeouts and aborts return IsError false and go to
                            // the success branch.
                            if (response.IsError)
                            {
                                _internalState.CurrentRetryAttempt++;
                                LogManager.Debug(
                                    $"Pubnub subscribe request failed, waiting {PubnubSettings.SubscribeRetryInterval.TotalSeconds} seconds before retrying...");
                                // With MaxSubscribeRetries set to N, the (N+1)th consecutive
                                // failure ends the subscription; a single success in between puts
                                // the count back to zero.
                                if (_internalState.CurrentRetryAttempt > PubnubSettings.MaxSubscribeRetries)
                                {
                                    LogManager.Debug(
                                        "Pubnub Subscriber, too many subscribe requests failed, terminating subscription");
                                    _internalState.SubscribeCancellationTokenSource.Cancel();
                                    break;
                                }

                                // A lone transient failure leaves the UI showing Connected:
                                // Connecting is shown from the second consecutive failure, or from
                                // the first right after returning to foreground.
                                if (_internalState.CurrentRetryAttempt > 1 ||
                                    _firstRequestAfterGoingForeground)
                                    State = SubscriberState.Connecting;

                                if (_internalState.SubscribeCancellationTokenSource.IsCancellationRequested)
                                    break;

                                await Task.Delay(PubnubSettings.SubscribeRetryInterval);

                                LogManager.Debug(
                                    $"Pubnub Subscriber retrying to subscribe, attempt {_internalState.CurrentRetryAttempt} of {PubnubSettings.MaxSubscribeRetries}");
                            }
                            else
                            {
                                // Any non-error result, even an empty timeout, counts as being
                                // connected and clears the retry count.
                                State = SubscriberState.Connected;
                                _internalState.CurrentRetryAttempt = 0;
                                _firstRequestAfterGoingForeground = false;

                                // A null message means timeout or abort, so LastTimeToken is kept
                                // and the next poll resumes from the same point.
                                if (response.Message != null)
                                    _internalState.LastTimeToken = ProcessResponse(response);
                                else
                                    LogManager.Debug(
                                        "Pubnub Subscriber request timed out normally or was aborted");
                            }
                        }

                        // Reached after every break; this runs Disconnect's cleanup and raises
                        // OnDisconnected if State was not already Disconnected.
                        Disconnect();
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message, e);
                    }
                    finally
                    {
                        Interlocked.Exchange(ref _subscriptionActive, 0);
                    }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Parameterless form matching the monitor's OnConnected and OnDisconnected handlers;
        /// network changes never force an abort.
        /// </summary>
        private void RestartCurrentRequest()
        {
            RestartCurrentRequest(false);
        }

        /// <summary>
        /// Aborting the pending request makes the request method return a null, non-error message,
        /// so the loop polls again at once with a freshly built URI and timeout.
        /// </summary>
        private void RestartCurrentRequest(bool force)
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber RestartCurrentRequest");
                // DateTime minus a null DateTime? is null and the comparison is then false, so
                // before the first poll this check passes through.
                if (DateTime.Now - _internalState.TimeOfLastSubscribe > TimeSpan.FromMinutes(5))
                {
                    LogManager.Debug(
                        "Pubnub Subscriber time of last subscription was greater than 5 minutes, terminating subscriber service");
                    _internalState.SubscribeCancellationTokenSource.Cancel();
                    return;
                }

                // Unforced restarts are throttled: a poll started 12 s ago is left alone, one
                // started 25 s ago is aborted.
                if (force || !_internalState.TimeOfLastSubscribe.HasValue ||
                    DateTime.Now - _internalState.TimeOfLastSubscribe > TimeSpan.FromSeconds(20))
                {
                    LogManager.Debug("Pubnub Subscriber aborting PN current request");
                    _internalState.CancelCurrentRequest();
                }
                else
                {
                    LogManager.Debug("Pubnub Subscriber tried to abort request too soon");
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }


        /// <summary>
        ///     Standard V1 subscribe using Webrequest
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public async Task<HttpSubscribeResponse> Subscribe(Uri uri)
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber running standard V1 subscribe");

                // Set before the request goes out, so the staleness checks in the loop and in
                // RestartCurrentRequest measure from when the poll started.
                _internalState.TimeOfLastSubscribe = DateTime.Now;
                // Stored in shared state so CancelCurrentRequest on another thread can abort this
                // request.
                _internalState.Request = WebRequest.CreateHttp(uri);
                _internalState.Request.KeepAlive = true;

                // Wraps the Begin/End pair in a Task so it can be awaited; the task's wait handle
                // is what the timeout registration below watches.
                var t = Task<WebResponse>.Factory.FromAsync(
                    _internalState.Request.BeginGetResponse,
                    _internalState.Request.EndGetResponse,
                    _internalState.Request);

                // Acts as the timeout: if the handle is not signalled within GetRequestTimeout,
                // the callback aborts the request, which surfaces below as RequestCanceled, a
                // normal non-error result. The timeout is read once, when the request starts.
                ThreadPool.RegisterWaitForSingleObject(((IAsyncResult) t).AsyncWaitHandle, (state, timedOut) =>
                    {
                        LogManager.Debug($"Subscribe returned, was timedOut = {timedOut}");
                        if (timedOut) _internalState.Request.Abort();
                    },
                    _internalState.Request, GetRequestTimeout(), true);

                LogManager.Debug("Waiting for subscribe to return");

                var response = await t;
                string message = null;
                using (var responseStream = response.GetResponseStream())
                {
                    using (var reader = new StreamReader(responseStream))
                    {
                        message = reader.ReadToEnd();
                    }
                }

                response.Close();
                return new HttpSubscribeResponse(message, false);
            }
            catch (WebException webException)
            {
                // Both the timeout abort and CancelCurrentRequest produce RequestCanceled; other
                // WebExceptions, including HTTP error statuses, count as failures.
                if (webException.Status == WebExceptionStatus.RequestCanceled)
                    return new HttpSubscribeResponse(null, false);
                LogManager.Debug(webException.Message);
                return new HttpSubscribeResponse(null, true);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return new HttpSubscribeResponse(null, true);
            }
        }

        /// <summary>
        ///     Standard V2 subscribe using HTTPCLient.
        ///     Fast and efficient, not supported in HIPAA
        /// </summary>
        /// <param name="uri"></param>
        /// <returns>HttpSubscribeResponse</returns>
        public async Task<HttpSubscribeResponse> SubscribeV2_HttpClient(Uri uri)
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber running standard V2 Httpclient subscribe");
                // A new token per request, kept in shared state so CancelCurrentRequest can cancel
                // exactly this call.
                _internalState.RequestCancellationTokenSource = new CancellationTokenSource();
                _internalState.TimeOfLastSubscribe = DateTime.Now;

                // HttpClient.Timeout cannot be changed once the client has sent a request, so a
                // mode change replaces the client. This depends on Reset having created a client
                // first, so Connect must run before this method.
                if (GetRequestTimeout() != _internalState.SubscribeHttpClient.Timeout)
                {
                    _internalState.SubscribeHttpClient?.Dispose();
                    _internalState.SubscribeHttpClient = new HttpClient();
                    _internalState.SubscribeHttpClient.Timeout = GetRequestTimeout();
                }

                var response = await _internalState.SubscribeHttpClient.GetAsync(uri,
                    _internalState.RequestCancellationTokenSource.Token);

                // Non-success status codes give an error result; the response is disposed only on
                // this path, since the success path returns from inside the using blocks.
                if (response.IsSuccessStatusCode)
                    using (var responseStream = await response.Content.ReadAsStreamAsync())
                    {
                        using (var reader = new StreamReader(responseStream))
                        {
                            return new HttpSubscribeResponse(reader.ReadToEnd(), false);
                        }
                    }

                response.Dispose();
                return new HttpSubscribeResponse(null, true);
            }
            catch (OperationCanceledException)
            {
                return new HttpSubscribeResponse(null, false);
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.RequestCanceled ||
                    webException.Status == WebExceptionStatus.Timeout)
                    return new HttpSubscribeResponse(null, false);
                LogManager.Debug(webException.Message);
                return new HttpSubscribeResponse(null, true);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return new HttpSubscribeResponse(null, true);
            }
        }

        /// <summary>
        ///     Standard V2 subscribe using Webrequest.
        ///     Not as efficient as HTTPClient implementation but supports HIPAA
        /// </summary>
        /// <param name="uri"></param>
        /// <returns>HttpSubscribeResponse</returns>
        public async Task<HttpSubscribeResponse> SubscribeV2_WebRequest(Uri uri)
        {
            try
            {
                LogManager.Debug("Pubnub Subscriber running standard V2 Webrequest subscribe");
                _internalState.TimeOfLastSubscribe = DateTime.Now;
                // Stored so CancelCurrentRequest can abort it; aborting surfaces as
                // RequestCanceled, which returns the normal non-error result.
                _internalState.Request = WebRequest.CreateHttp(uri);
                _internalState.Request.KeepAlive = true;

                _internalState.Request.Timeout = (int) GetRequestTimeout().TotalMilliseconds;
                Task<WebResponse> requestTask = _internalState.Request.GetResponseAsync();

                string message = null;
                using (var response = await requestTask)
                {
                    using (var responseStream = response.GetResponseStream())
                    {
                        using (var reader = new StreamReader(responseStream))
                        {
                            message = reader.ReadToEnd();
                        }
                    }
                }

                return new HttpSubscribeResponse(message, false);
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.RequestCanceled ||
                    webException.Status == WebExceptionStatus.Timeout)
                    return new HttpSubscribeResponse(null, false);
                LogManager.Debug(webException.Message);
                return new HttpSubscribeResponse(null, true);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return new HttpSubscribeResponse(null, true);
            }
        }

        /// <summary>
        /// Read when each request starts, so switching mode affects only the next request; that is
        /// why foreground changes force a restart.
        /// </summary>
        private TimeSpan GetRequestTimeout()
        {
            try
            {
                return _internalState.ForegroundMode
                    ? PubnubSettings.ForegroundSubscribeTimeout
                    : PubnubSettings.BackgroundSubscribeTimeout;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return TimeSpan.FromSeconds(60);
            }
        }

        /// <summary>
        /// Builds the same subscribe URI for every request method. The timetoken and session id
        /// come from the shared state; the auth values come from SecurityContext. When
        /// ChannelGroups has entries they replace channelGroupId entirely: ["a","b"] becomes the
        /// value "a,b" before encoding.
        /// </summary>
        private Uri GenerateSubscribeUri(string channelGroupId)
        {
            if (_securityContext.ChannelGroups != null && _securityContext.ChannelGroups.Count > 0)
            {
                var channels = string.Join(",", _securityContext.ChannelGroups);
                return PubnubUri.Create(true, PubnubSettings.HostV2)
                    .AddPath("v2")
                    .AddPath("subscribe")
                    .AddPath(_securityContext.PubNubSubscriptionToken)
                    .AddPath(",")
                    .AddPath(0)
                    .AddQueryParam("tt", _internalState.LastTimeToken)
                    .AddQueryParam("uuid", PubnubUriEncoder.EncodeUricomponent(_internalState.SessionId.ToString()))
                    .AddQueryParam("channel-group", PubnubUriEncoder.EncodeUricomponent(channels ?? "", true))
                    .AddQueryParam("auth", PubnubUriEncoder.EncodeUricomponent(_securityContext.PubNubAccessToken))
                    .ToUri();
            }

            return PubnubUri.Create(true, PubnubSettings.HostV2)
                .AddPath("v2")
                .AddPath("subscribe")
                .AddPath(_securityContext.PubNubSubscriptionToken)
                .AddPath(",")
                .AddPath(0)
                .AddQueryParam("tt", _internalState.LastTimeToken)
                .AddQueryParam("uuid", PubnubUriEncoder.EncodeUricomponent(_internalState.SessionId.ToString()))
                .AddQueryParam("channel-group", PubnubUriEncoder.EncodeUricomponent(channelGroupId))
                .AddQueryParam("auth", PubnubUriEncoder.EncodeUricomponent(_securityContext.PubNubAccessToken))
                .ToUri();
        }

        /// <summary>
        /// Three outcomes: a body with IsError false (messages arrived), null with IsError false
        /// (timeout or abort, poll again), and null with IsError true (counts as a failed attempt).
        /// </summary>
        public class HttpSubscribeResponse
        {
            public HttpSubscribeResponse(string message, bool isError)
            {
                Message = message;
                IsError = isError;
            }

            public bool IsError { get; }

            public string Message { get; }

            public static HttpSubscribeResponse Error()
            {
                return new HttpSubscribeResponse(null, true);
            }
        }

        /// <summary>
        /// Per-session state shared by the loop, the request methods and callbacks from other
        /// threads, with no locking around it.
        /// </summary>
        private class SubscriberInternalState
        {
            internal bool isV2Subscribe = false;
            internal DateTime? TimeOfLastSubscribe = null;
            internal HttpClient SubscribeHttpClient { get; set; }
            internal HttpWebRequest Request { get; set; }
            internal bool ForegroundMode { get; set; }
            internal Guid? SessionId { get; set; }
            internal long LastTimeToken { get; set; }
            internal int CurrentRetryAttempt { get; set; }
            internal CancellationTokenSource SubscribeCancellationTokenSource { get; set; }
            internal CancellationTokenSource RequestCancellationTokenSource { get; set; }

            /// <summary>
            /// Gives a new SessionId, so each Connect subscribes with a fresh uuid, and sets the
            /// timetoken back to 0. isV2Subscribe and RequestCancellationTokenSource are not
            /// touched.
            /// </summary>
            internal void Reset(bool foregroundMode)
            {
                SubscribeHttpClient = new HttpClient();
                Request = null;
                LastTimeToken = 0;
                CurrentRetryAttempt = 0;
                ForegroundMode = foregroundMode;
                SessionId = Guid.NewGuid();
                SubscribeCancellationTokenSource = new CancellationTokenSource();
                TimeOfLastSubscribe = null;
            }

            /// <summary>
            /// Cancels the HttpClient token only when the last loop pass chose V2, and aborts any
            /// stored HttpWebRequest either way, covering both WebRequest variants.
            /// </summary>
            public void CancelCurrentRequest()
            {
                if(isV2Subscribe)
                    RequestCancellationTokenSource?.Cancel();
                Request?.Abort();
            }
        }
    }
}

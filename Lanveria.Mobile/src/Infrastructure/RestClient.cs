/*
 * Sends the app's HTTP calls: JSON POSTs with an optional bearer token, streamed POSTs read line
 * by line, GETs, raw byte PUTs and file downloads. JSON POSTs and GETs share one lazily created
 * HttpClient, and OnServer can swap their host when the LANVERIA_SERVER environment variable is
 * set; PUT uploads and file downloads keep the address they were given. Before each POST,
 * SetHttpClientDetails applies the per-call timeout to the shared client and attaches the token to
 * the request. The WithRetry methods wrap the single-shot calls and repeat them until a success
 * status is returned or the attempts run out. Failures are logged and turned into a failed
 * response or null rather than thrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Infrastructure
{
    /// <summary>
    /// Each public method catches its own exceptions, so callers detect failure by
    /// IsSuccessStatusCode being false or by a null result.
    /// </summary>
    public class RestClient : Mothership.Infrastructure.WebServices.ApiClient
    {
        /// <summary>
        /// Created on first use by SharedHttpClient. SetHttpClientDetails sets it back to null when
        /// configuring it throws, which makes the next access build a fresh client.
        /// </summary>
        private HttpClient _sharedHttpClient;
        /// <summary>
        /// Kept apart from the POST/GET client so timeout changes made in SetHttpClientDetails
        /// never reach downloads, which stay at 20 seconds.
        /// </summary>
        private HttpClient _sharedFileDownloadHttpClient;

        private HttpClient SharedHttpClient
        {
            get
            {
                if (_sharedHttpClient == null)
                {
                    // Starts at 20 seconds, the same value SetHttpClientDetails uses when no
                    // timeout is passed.
                    _sharedHttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
                }

                return _sharedHttpClient;
            }
        }

        private HttpClient SharedFileDownloadHttpClient
        {
            get
            {
                if (_sharedFileDownloadHttpClient == null)
                {
                    _sharedFileDownloadHttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
                }

                return _sharedFileDownloadHttpClient;
            }
        }

        /// <summary>
        /// With LANVERIA_SERVER set, the request's path and query go to that server in place of
        /// the host they were given.
        /// </summary>
        private static Uri OnServer(Uri endpointAddress)
        {
            var server = Environment.GetEnvironmentVariable("LANVERIA_SERVER");
            return string.IsNullOrEmpty(server) ? endpointAddress : new Uri(new Uri(server), endpointAddress.PathAndQuery);
        }

        private async Task<RestResponse> PostAsync(Uri endpointAddress, string requestContent, bool useAuthToken, string authToken = null, TimeSpan? timeout = null)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, OnServer(endpointAddress)) { Content = new StringContent(requestContent, Encoding.UTF8, "application/json") };
                SetHttpClientDetails(request, useAuthToken, authToken, timeout);
                // Logs the address as given, not the one OnServer may have produced.
                LogManager.Debug($"Starting request to {endpointAddress}");
                // When the client's timeout expires, SendAsync throws, and control goes to the
                // catch below.
                var postResponse = await SharedHttpClient.SendAsync(request);
                var response = new RestResponse
                {
                    IsSuccessStatusCode = postResponse.IsSuccessStatusCode,
                    StatusCode = postResponse.StatusCode
                };
                // The body is read only for success statuses; on an error status the caller gets
                // the status code and no body.
                if (postResponse.IsSuccessStatusCode)
                {
                    var result = await postResponse.Content.ReadAsStringAsync();
                    response.Response = result;
                }
                LogManager.Debug($"Completed request to {endpointAddress}, IsSuccessStatusCode = {postResponse?.IsSuccessStatusCode}, response data not null = {!string.IsNullOrEmpty(response.Response)}");
                return response;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Api call failed");
                LogManager.Warning(exception.Message + " " + exception.InnerException?.Message + " " + exception.InnerException?.InnerException?.Message);
                // Network errors and timeouts end here with no StatusCode set, so
                // IsSuccessStatusCode being false is the only signal.
                return new RestResponse
                {
                    IsSuccessStatusCode = false,
                };
            }
        }

        /// <summary>
        /// The timeout goes on the shared client; the bearer token on the request itself, as the shared
        /// client's default headers are not safe to change while other requests are under way.
        /// </summary>
        private void SetHttpClientDetails(HttpRequestMessage request, bool useAuthToken, string authToken = null, TimeSpan? timeout = null)
        {
            bool success = false;
            // Allows up to three tries. A try that throws drops the shared client, so the next try
            // works on a new instance.
            for (var i = 0; i < 3 && !success; i++)
            {
                try
                {
                    // HttpClient refuses a Timeout change once it has sent a request and throws
                    // InvalidOperationException. The comparison skips the assignment when the
                    // value already matches. Example: the client holds 20 s and a call asks for 5
                    // s after earlier sends, so the first try throws; the second builds a new 20 s
                    // client and sets 5 s.
                    if (SharedHttpClient.Timeout != (timeout ?? TimeSpan.FromSeconds(20)))
                        SharedHttpClient.Timeout = timeout ?? TimeSpan.FromSeconds(20);
                    if (useAuthToken)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                    }

                    success = true;
                }
                catch (Exception e)
                {
                    LogManager.Warning(e.Message + " " + e.InnerException?.Message + " " + e.InnerException?.InnerException?.Message);
                    // Requests already running on the old instance keep their reference; only
                    // later accesses to SharedHttpClient get the new one.
                    _sharedHttpClient = null;
                }
            }
        }

        /// <summary>
        /// With attempts of zero or less the loop never runs and null is returned.
        /// </summary>
        public async Task<RestResponse> PostAsyncWithRetry(Uri endpointAddress, string requestContent, int attempts, int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts)
        {
            RestResponse result = null;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                // Picks the timeout by attempt index and reuses the last entry once the array runs
                // out. Example: timeouts [5 s, 10 s] with 4 attempts gives 5, 10, 10, 10 seconds.
                // An empty array passes null, which SetHttpClientDetails turns into 20 s.
                result = await PostAsync(endpointAddress, requestContent, useAuthToken, authToken, timeouts.Length == 0 ? (TimeSpan?)null : (timeouts.Length > attempt ? timeouts[attempt] : timeouts[timeouts.Length - 1]));
                if (result.IsSuccessStatusCode)
                {
                    break;
                }
                // The delay also follows the last failed attempt, so a run that fails every time
                // waits attempts × retryDelayInMilliseconds in total on top of request time.
                await Task.Delay(retryDelayInMilliseconds);
            }

            return result;
        }

        /// <summary>
        /// Same retry and timeout rules as PostAsyncWithRetry but with no stream callback, so each
        /// attempt's lines are collected into Responses.
        /// </summary>
        public async Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent, int attempts, int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts)
        {
            RestStreamedResponse result = null;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                result = await PostAsyncStreaming(endpointAddress, requestContent, useAuthToken, authToken, null, timeouts.Length == 0 ? (TimeSpan?)null : (timeouts.Length > attempt ? timeouts[attempt] : timeouts[timeouts.Length - 1]));
                if (result.IsSuccessStatusCode)
                {
                    break;
                }
                await Task.Delay(retryDelayInMilliseconds);
            }

            return result;
        }

        /// <summary>
        /// Passes streamCallback through. With a callback set, each line goes to it and Responses
        /// comes back empty.
        /// </summary>
        public async Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent, int attempts, int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, Action<string> streamCallback = null, params TimeSpan[] timeouts)
        {
            RestStreamedResponse result = null;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                // Every attempt re-reads its own body, so the callback also receives lines from
                // attempts that end with a failure status.
                result = await PostAsyncStreaming(endpointAddress, requestContent, useAuthToken, authToken, streamCallback, timeouts.Length == 0 ? (TimeSpan?)null : (timeouts.Length > attempt ? timeouts[attempt] : timeouts[timeouts.Length - 1]));
                if (result.IsSuccessStatusCode)
                {
                    break;
                }
                await Task.Delay(retryDelayInMilliseconds);
            }

            return result;
        }

        private async Task<RestStreamedResponse> PostAsyncStreaming(Uri endpointAddress, string requestContent, bool useAuthToken, string authToken = null, Action<string> streamCallback = null, TimeSpan? timeout = null)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, OnServer(endpointAddress)) { Content = new StringContent(requestContent, Encoding.UTF8, "application/json") };
                SetHttpClientDetails(request, useAuthToken, authToken, timeout);
                LogManager.Debug($"Starting streaming request to {endpointAddress}");
                var receivedMessages = new List<string>();
                // SendAsync is called without a completion option, so the body is buffered in full
                // before the reader below starts.
                var postResponse = await SharedHttpClient.SendAsync(request);
                // The body is read whatever the status code, so error bodies are split into lines
                // and passed on as well.
                using (var reader = new StreamReader(await postResponse.Content.ReadAsStreamAsync()))
                {
                    while (!reader.EndOfStream)
                    {
                        var message = reader.ReadLine();
                        if (!string.IsNullOrWhiteSpace(message))
                        {
                            // Strips the six-character "data: " prefix; lines without it pass
                            // through unchanged. Example: "data: {}" becomes "{}".
                            message = message.StartsWith("data: ") ? message.Substring(6) : message;
                            // Lines are collected only when no callback is given, so the two
                            // outputs never both carry the data.
                            if (streamCallback == null)
                            {
                                receivedMessages.Add(message);
                            }
                            streamCallback?.Invoke(message);
                        }
                    }
                }
                var response = new RestStreamedResponse
                {
                    IsSuccessStatusCode = postResponse.IsSuccessStatusCode,
                    StatusCode = postResponse.StatusCode,
                    Responses = receivedMessages
                };
                // The chunk count logged is 0 whenever a callback consumed the lines.
                LogManager.Debug($"Completed streaming request to {endpointAddress}, IsSuccessStatusCode = {postResponse?.IsSuccessStatusCode}, chunk count = {response.Responses.Count}");
                return response;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Api streamed call failed");
                LogManager.Warning(exception.Message + " " + exception.InnerException?.Message + " " + exception.InnerException?.InnerException?.Message);
                // Responses is not set on this failure result.
                return new RestStreamedResponse
                {
                    IsSuccessStatusCode = false,
                };
            }
        }

        /// <summary>
        /// Uploads raw bytes with HttpWebRequest, a fixed 45-second timeout, no OnServer
        /// redirection and no token. Unlike PutBytesAsync, it waits for the response on the calling
        /// thread.
        /// </summary>
        public async Task<RestResponse> PutBytesAsync2(Uri endpointAddress, byte[] requestContent)
        {
            var restResponse = new RestResponse();
            try
            {
                var httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(endpointAddress);
                httpRequest.Method = "PUT";
                httpRequest.Timeout = (int)TimeSpan.FromSeconds(45).TotalMilliseconds;

                using (var stream = await httpRequest.GetRequestStreamAsync())
                {
                    stream.Write(requestContent, 0, requestContent.Length);
                }

                // HttpWebRequest.GetResponse throws WebException for non-success statuses, so
                // those go to the catch and return null instead of a response with
                // IsSuccessStatusCode false.
                using (var response = (System.Net.HttpWebResponse)httpRequest.GetResponse())
                {
                    Console.WriteLine($"Return response : {response.StatusCode} {response.ContentLength}");
                    // Any status from 200 to 299 counts as success, for example 200 or 204.
                    restResponse.IsSuccessStatusCode = (int)response.StatusCode >= 200 && (int)response.StatusCode <= 299;
                    restResponse.StatusCode = response.StatusCode;
                }

                return restResponse;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Post file failed");
                LogManager.Error(exception.Message, exception);
                // Returns null, not a failed RestResponse, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// timeout is in seconds; the default of 45 becomes 45000 ms on the request.
        /// </summary>
        public async Task<RestResponse> PutBytesAsync(Uri endpointAddress, byte[] requestContent, int timeout = 45)
        {
            var restResponse = new RestResponse();
            try
            {
                var httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(endpointAddress);
                httpRequest.Method = "PUT";
                httpRequest.Timeout = (int)TimeSpan.FromSeconds(timeout).TotalMilliseconds;

                using (var stream = await httpRequest.GetRequestStreamAsync())
                {
                    stream.Write(requestContent, 0, requestContent.Length);
                }

                // GetResponse runs through Task.Run, so its blocking wait happens on a thread-pool
                // thread instead of the caller's.
                using (var response = await Task.Run(() => (System.Net.HttpWebResponse)httpRequest.GetResponse()))
                {
                    Console.WriteLine($"Return response : {response.StatusCode} {response.ContentLength}");
                    restResponse.IsSuccessStatusCode = (int)response.StatusCode >= 200 && (int)response.StatusCode <= 299;
                    restResponse.StatusCode = response.StatusCode;
                }

                return restResponse;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Post file failed");
                LogManager.Error(exception.Message, exception);
                return null;
            }
        }

        /// <summary>
        /// Uses the url string as given, without OnServer. GetByteArrayAsync throws on a
        /// non-success status, so an error status, like a network failure, yields null.
        /// </summary>
        public async Task<byte[]> GetFile(string url)
        {
            try
            {
                return await SharedFileDownloadHttpClient.GetByteArrayAsync(url);

            }
            catch (Exception exception)
            {
                LogManager.Debug("Get file failed");
                LogManager.Error(exception.Message, exception);
                return null;
            }
        }

        /// <summary>
        /// Attempts follow each other with no Task.Delay between them. Exceptions from a single
        /// attempt are caught inside the loop.
        /// </summary>
        public async Task<byte[]> GetFileWithRetry(string url, int attempts, int retryDelayInMilliseconds)
        {
            try
            {
                byte[] result = null;
                for (int attempt = 0; attempt < attempts; attempt++)
                {
                    try
                    {
                        result = await SharedFileDownloadHttpClient.GetByteArrayAsync(url);
                        // A successful GetByteArrayAsync returns an array, so the loop ends on the
                        // first attempt that does not throw.
                        if (result != null)
                            break;
                    }
                    catch (Exception)
                    {
                        LogManager.Debug("Get file failed, retrying");
                    }
                }

                // Null when every attempt threw or when attempts is zero or less.
                return result;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Get file failed");
                LogManager.Error(exception.Message, exception);
                return null;
            }
        }

        /// <summary>
        /// Does not call SetHttpClientDetails, so the GET runs with whatever timeout the shared
        /// client holds: 20 s on a new client, or the last value a POST set. The token goes on the
        /// request, as with POSTs.
        /// </summary>
        public async Task<RestResponse> GetAsync(Uri endpointAddress, bool useAuthToken, string authToken = null)
        {

            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, OnServer(endpointAddress));
                if (useAuthToken)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
                }
                var postResponse = await SharedHttpClient.SendAsync(request);

                var response = new RestResponse
                {
                    IsSuccessStatusCode = postResponse.IsSuccessStatusCode,
                    StatusCode = postResponse.StatusCode
                };
                if (postResponse.IsSuccessStatusCode)
                {
                    var result = await postResponse.Content.ReadAsStringAsync();
                    response.Response = result;
                }
                return response;
            }
            catch (Exception exception)
            {
                LogManager.Debug("Api call failed");
                LogManager.Warning(exception.Message+" "+ exception.InnerException?.Message + " " + exception.InnerException?.InnerException?.Message);
                return new RestResponse
                {
                    IsSuccessStatusCode = false
                };
            }
        }

        /// <summary>
        /// Same loop as PostAsyncWithRetry with no timeout list. It returns null when attempts is
        /// zero or less and also waits after the last failed attempt.
        /// </summary>
        public async Task<RestResponse> GetAsyncWithRetry(Uri endpointAddress, int attempts, int retryDelayInMilliseconds, bool useAuthToken, string authToken = null)
        {
            RestResponse result = null;
            for (int attempt = 0; attempt < attempts; attempt++)
            {
                result = await GetAsync(endpointAddress, useAuthToken, authToken);
                if (result.IsSuccessStatusCode)
                {
                    break;
                }
                await Task.Delay(retryDelayInMilliseconds);
            }

            return result;
        }

    }
}

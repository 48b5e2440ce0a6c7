/*
 * Declares an HTTP-style client for posting, putting bytes, getting responses or files, and
 * streaming posts, most with retry variants taking an attempt count and retryDelayInMilliseconds.
 * useAuthToken and an optional authToken appear on the post and get methods.
 */
using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Infrastructure.WebServices
{
    public interface ApiClient
    {
        /// <summary>
        /// Timeouts is a params array, so callers may pass any number of TimeSpan values, or none
        /// for an empty array.
        /// </summary>
        Task<RestResponse> PostAsyncWithRetry(Uri endpointAddress, string requestContent, int attempts,
            int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts);

        /// <summary>
        /// Here the timeout is an int defaulting to 45, not a TimeSpan.
        /// </summary>
        Task<RestResponse> PutBytesAsync(Uri endpointAddress, byte[] requestContent, int timeout = 45);

        Task<byte[]> GetFile(string url);
        Task<byte[]> GetFileWithRetry(string url, int attempts, int retryDelayInMilliseconds);

        Task<RestResponse> GetAsync(Uri endpointAddress, bool useAuthToken, string authToken = null);

        Task<RestResponse> GetAsyncWithRetry(Uri endpointAddress, int attempts,
            int retryDelayInMilliseconds, bool useAuthToken, string authToken = null);

        Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent, int attempts,
            int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, params TimeSpan[] timeouts);

        Task<RestStreamedResponse> PostAsyncStreamingWithRetry(Uri endpointAddress, string requestContent,
            int attempts, int retryDelayInMilliseconds, bool useAuthToken, string authToken = null, Action<string> streamCallback = null,
            params TimeSpan[] timeouts);
    }
}

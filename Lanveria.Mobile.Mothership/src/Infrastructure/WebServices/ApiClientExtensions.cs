using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Infrastructure.WebServices
{
    /// <summary>
    /// The short forms of the ApiClient calls: 3 attempts, 1 second apart; the api token, when given, is sent.
    /// </summary>
    public static class ApiClientExtensions
    {
        public static Task<RestResponse> PostAsyncWithRetry(this ApiClient apiClient, Uri endpointAddress, string requestContent, string apiToken = null)
        {
            return apiClient.PostAsyncWithRetry(endpointAddress, requestContent, 3, 1000, apiToken != null, apiToken);
        }

        public static Task<byte[]> GetFileWithRetry(this ApiClient apiClient, string url)
        {
            return apiClient.GetFileWithRetry(url, 3, 1000);
        }
    }
}

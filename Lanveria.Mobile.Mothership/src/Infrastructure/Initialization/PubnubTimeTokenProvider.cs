/*
 * Fetches the current PubNub time token over HTTP and returns it as a long. The host from
 * PubnubSettings gets an https scheme only when it has none, and then "/time/0" is appended. A
 * failed status raises LanveriaCommsFailedException. A successful body is read as a JSON array
 * whose first element is the token, which is logged and then returned.
 */
using System;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Domain.Initialization;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Newtonsoft.Json.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.Initialization
{
    public class PubnubTimeTokenProvider : TimeTokenProvider
    {
        private readonly ApiClient _apiClient;

        public PubnubTimeTokenProvider(ApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public async Task<long> GetCurrentTimeToken()
        {
            var host = PubnubSettings.Host;
            var response = await _apiClient.GetAsync(new Uri((host.Contains("://") ? host : "https://" + host) + "/time/0"), false);

            if (!response.IsSuccessStatusCode)
            {
                throw new LanveriaCommsFailedException($"PubNub time request failed : {response.StatusCode}");
            }

            var timeToken = JArray.Parse(response.Response)[0].Value<long>();

            LogManager.Debug($"Current PubNub time token {timeToken}");

            return timeToken;
        }
    }
}

// Stand-in for PubNub's C# SDK (PubNubMessaging.Core): publishes to the server that LANVERIA_SERVER names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PubNubMessaging.Core
{
    public class Pubnub
    {
        private const string DefaultOrigin = "pubsub.pubnub.com";

        private readonly string _publishKey;
        private readonly string _subscribeKey;
        private readonly bool _sslOn;

        /// <summary>
        /// The secretKey and cipherKey arguments are ignored here, so messages are neither signed
        /// nor encrypted, unlike the SDK, which uses them for both when they are set.
        /// </summary>
        public Pubnub(string publishKey, string subscribeKey, string secretKey, string cipherKey, bool sslOn)
        {
            _publishKey = publishKey;
            _subscribeKey = subscribeKey;
            _sslOn = sslOn;
            JsonPluggableLibrary = new NewtonsoftJsonDotNet();
        }

        /// <summary>When false the message is sent as it is (it is JSON already).</summary>
        public bool EnableJsonEncodingForPublish { get; set; } = true;

        public string AuthenticationKey { get; set; }

        /// <summary>Seconds to wait for the server on publish.</summary>
        public int NonSubscribeTimeout { get; set; } = 15;

        public IJsonPluggableLibrary JsonPluggableLibrary { get; }

        /// <summary>
        /// Publishes the message on the channel; the user callback gets [1, "Sent", "timetoken", "channel"],
        /// the error callback a PubnubClientError when no server answers or the reply is not 2xx.
        /// </summary>
        public void Publish(string channel, object message, Action<object> userCallback, Action<PubnubClientError> errorCallback)
        {
            Task.Run(async () =>
            {
                var messageJson = EnableJsonEncodingForPublish ? JsonConvert.SerializeObject(message) : message.ToString();
                // The signature segment is fixed at 0 because this stub signs nothing.
                var url = $"{BaseAddress()}/publish/{_publishKey}/{_subscribeKey}/0/{Uri.EscapeDataString(channel)}/0/{Uri.EscapeDataString(messageJson)}";
                if (!string.IsNullOrEmpty(AuthenticationKey))
                {
                    url += "?auth=" + Uri.EscapeDataString(AuthenticationKey);
                }

                try
                {
                    using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(NonSubscribeTimeout) })
                    using (var response = await client.GetAsync(url))
                    {
                        var body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            errorCallback(new PubnubClientError((int)response.StatusCode, body, response.ReasonPhrase, channel, null));
                            return;
                        }

                        var reply = JArray.Parse(body);
                        userCallback(new List<object> { reply[0].Value<long>(), reply[1].ToString(), reply[2].ToString(), channel });
                    }
                }
                catch (Exception e)
                {
                    errorCallback(new PubnubClientError(0, e.Message, "No reply from the server", channel, e));
                }
            });
        }

        private string BaseAddress()
        {
            // When LANVERIA_SERVER is set, it replaces both the PubNub origin and the SSL choice.
            // The SDK reads no such variable.
            var server = Environment.GetEnvironmentVariable("LANVERIA_SERVER");
            return !string.IsNullOrEmpty(server)
                ? server.TrimEnd('/')
                : (_sslOn ? "https://" : "http://") + DefaultOrigin;
        }
    }

    public class PubnubClientError
    {
        public PubnubClientError(int statusCode, string message, string description, string channel, Exception detailedDotNetException)
        {
            StatusCode = statusCode;
            Message = message;
            Description = description;
            Channel = channel;
            DetailedDotNetException = detailedDotNetException;
        }

        public int StatusCode { get; }

        public string Message { get; }

        public string Description { get; }

        public string Channel { get; }

        public Exception DetailedDotNetException { get; }
    }

    public interface IJsonPluggableLibrary
    {
        List<object> DeserializeToListOfObject(string jsonString);
    }

    public class NewtonsoftJsonDotNet : IJsonPluggableLibrary
    {
        public List<object> DeserializeToListOfObject(string jsonString)
        {
            return JArray.Parse(jsonString)
                .Select(token => token is JValue value ? value.Value : token)
                .ToList();
        }
    }
}

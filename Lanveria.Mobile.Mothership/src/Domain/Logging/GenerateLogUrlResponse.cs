/*
 * Server response whose "payload" object holds a "log_url" entry with a URL and the HTTP method to
 * use with it. It extends ResponseMessageBase, which supplies the shared response handling.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Logging
{
    public class GenerateLogUrlResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public GenerateLogUrlResponseContent Content { get; set; }

        public class GenerateLogUrlResponseContent
        {
            [JsonProperty("log_url")]
            public PresignedLogUrl Url { get; set; }

            /// <summary>
            /// Both values are plain strings taken straight from the JSON, such as a method name
            /// like "put".
            /// </summary>
            public class PresignedLogUrl
            {
                [JsonProperty("url")]
                public string Url { get; set; }
                [JsonProperty("http_method")]
                public string HttpMethod { get; set; }
            }
        }
    }
}

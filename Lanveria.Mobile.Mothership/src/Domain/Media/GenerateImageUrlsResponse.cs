/*
 * Response shape whose payload holds an array of image URLs, each paired with an HTTP method name.
 * It derives from ResponseMessageBase like the other response messages here.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class GenerateImageUrlsResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public GenerateImageUrlsResponseContent Content { get; set; }

        public class GenerateImageUrlsResponseContent
        {
            [JsonProperty("image_urls")]
            public PresignedImageUrl[] ImageUrls { get; set; }

            /// <summary>
            /// One image_urls entry: the URL and the HTTP method, both kept as plain strings read
            /// from JSON.
            /// </summary>
            public class PresignedImageUrl
            {
                [JsonProperty("url")]
                public string Url { get; set; }

                [JsonProperty("http_method")]
                public string HttpMethod { get; set; }
            }
        }
    }
}

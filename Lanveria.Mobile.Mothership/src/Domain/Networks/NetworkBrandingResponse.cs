/*
 * Response whose payload gives a network id, an integer branding revision and a branding URL. They
 * are read from net_id, branding_revision and branding_url.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class NetworkBrandingResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public NetworkBrandingResponseContent Content { get; set; }

        public class NetworkBrandingResponseContent
        {
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            /// <summary>
            /// A missing branding_revision leaves this at 0.
            /// </summary>
            [JsonProperty("branding_revision")]
            public int BrandingRevision { get; set; }

            [JsonProperty("branding_url")]
            public string BrandingUrl { get; set; }
        }
    }
}

/*
 * Response holding an array of strings read from the networks key.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class UserNetworkLookupResponse
    {
        [JsonProperty("networks")]
        public string[] Networks { get; set; }
    }
}

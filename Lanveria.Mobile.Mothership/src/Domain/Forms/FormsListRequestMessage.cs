/*
 * Request body asking for one network's forms, sent as network_id.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Forms
{
    public class FormsListRequestMessage
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }
    }
}

/*
 * Request body asking for the patient group channels of one network, identified by its network id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPatientGroupChannelsRequestMessage    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }
    }
}

/*
 * Request body asking for one patient group channel's details, identified by a network id plus a
 * server channel id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPatientGroupChannelDetailsRequestMessage    {
        [JsonProperty("net_id")] public string NetworkId { get; set; }
        [JsonProperty("cnl_id")] public string ServerChannelId { get; set; }
    }
}

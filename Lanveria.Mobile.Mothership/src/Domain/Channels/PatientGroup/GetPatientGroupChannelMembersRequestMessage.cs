/*
 * Request body asking for the member list of one patient group channel, identified only by its
 * server channel id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPatientGroupChannelMembersRequestMessage    {
        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

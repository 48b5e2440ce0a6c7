/*
 * Request body for setting a patient case's priority flag. It names the network and the server
 * channel, and sends the flag as a string.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    class FlagPatientCaseRequest
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }

        [JsonProperty("priority_flag")]
        public string PriorityFlag { get; set; }
    }
}

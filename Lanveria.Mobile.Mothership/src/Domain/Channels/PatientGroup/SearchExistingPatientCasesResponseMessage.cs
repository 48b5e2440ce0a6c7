/*
 * One search result: network, channel, name and an opening timestamp read from the ts key as a
 * long. Unlike the group notices, it has no payload or signature.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class SearchExistingPatientCasesResponseMessage : ResponseMessageBase
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("cnl_id")]
        public string ChannelId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ts")]
        public long DateOpened { get; set; }
    }
}

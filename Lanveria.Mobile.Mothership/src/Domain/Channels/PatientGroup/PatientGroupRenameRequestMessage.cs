/*
 * Request body renaming a patient group channel. The new name travels under the grp_name key as
 * PatientName.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupRenameRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("grp_name")]
        public string PatientName { get; set; }

        [JsonProperty("cnl_id")]
        public string ServerChannelId { get; set; }
    }
}

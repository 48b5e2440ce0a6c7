/*
 * Json.NET writes this as a flat object with snake_case keys: the network id and four independent
 * flags. There is one flag for each pairing of group kind (patient or private) with who opened the
 * group (the local user or someone else).
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    /// <summary>
    /// Message for setting the default mute settings of new groups
    /// </summary>
    public class SetMuteSettingsRequestMessage
    {
        [JsonProperty("net_id")]
        public string NetworkId { get; set; }

        [JsonProperty("mute_patient_groups_opened_by_me")]
        public bool MutePatientGroupsOpenedByMe { get; set; }

        [JsonProperty("mute_patient_groups_opened_by_others")]
        public bool MutePatientGroupsOpenedByOthers { get; set; }

        [JsonProperty("mute_private_groups_opened_by_me")]
        public bool MutePrivateGroupsOpenedByMe { get; set; }

        [JsonProperty("mute_private_groups_opened_by_others")]
        public bool MutePrivateGroupsOpenedByOthers { get; set; }
    }
}

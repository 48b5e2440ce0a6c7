/*
 * Deserialization shape for a patient group channel's details reply. The payload carries the group
 * name, patient text, HL7 data, acknowledgement and broadcast channel ids, channel key material,
 * the last update, the priority flag, and the member list with admin flags. Patient identifiers
 * and details are not sent as separate fields; they are derived from the pipe-separated topic
 * string.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;
using System.Linq;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPatientGroupChannelDetailsResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPatientGroupChannelDetailsResponseMessageContent Content { get; set; }

        public class GetPatientGroupChannelDetailsResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ServerChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("topic")]
            public string Detail { get; set; }
            [JsonProperty("hl7")]
            public string HL7Data { get; set; }
            /// <summary>
            /// Returns the trimmed text before the first pipe, or an empty string when the topic is
            /// null. A topic with no pipe gives the whole trimmed topic, and "X1 | Y2" gives "X1".
            /// </summary>
            public string PatientIdentifiers => Detail?.Split('|')[0].Trim() ?? "";
            /// <summary>
            /// Returns the trimmed second pipe segment, or an empty string when the topic is null
            /// or has no pipe. Segments after the second are dropped, so "X1 | Y2 | Z3" gives "Y2".
            /// </summary>
            public string PatientDetails => Detail?.Split('|').ElementAtOrDefault(1)?.Trim() ?? "";
            [JsonProperty("client_id")]
            public string MessageCorrelationId { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_brd_id")]
            public string BroadcastChannelId { get; set; }
            [JsonProperty("cnl_enc_key_ver")]
            public string ChannelEncryptionKeyVersion { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            [JsonProperty("update_by")]
            public string UpdateByUserId { get; set; }
            /// <summary>
            /// A JSON null here is skipped rather than failing deserialization of the long, so the
            /// value stays 0.
            /// </summary>
            [JsonProperty("update_ts", NullValueHandling = NullValueHandling.Ignore)]
            public long UpdateTimeStamp { get; set; }
            [JsonProperty("case_priority_flag")]
            public string PriorityFlag { get; set; }
            [JsonProperty("members")] public GetPatientGroupChannelMemberResponseMessageContent[] Members { get; set; }

            public class GetPatientGroupChannelMemberResponseMessageContent
            {
                [JsonProperty("user_id")]
                public string UserId { get; set; }
                [JsonProperty("is_admin")]
                public bool IsAdmin { get; set; }
            }
        }
    }
}

/*
 * Deserialization shape for the member list reply: the payload names the channel and lists each
 * member's user id with an admin flag.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class GetPatientGroupChannelMembersResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPatientGroupChannelMembersResponseMessageContent Content { get; set; }

        public class GetPatientGroupChannelMembersResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            /// <summary>
            /// The members arrive under the user_ids key as objects, not as plain strings, and each
            /// object holds user_id and is_admin.
            /// </summary>
            [JsonProperty("user_ids")]
            public GetPatientGroupChannelMemberResponseMessageContent[] Members { get; set; }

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

/*
 * Reply listing a private group's members. Newtonsoft reads "payload" into Content, which holds
 * the channel id and an array of member entries, each with a user id and an admin flag.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class GetPrivateGroupChannelMembersResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPrivateGroupChannelMembersResponseMessageContent Content { get; set; }

        public class GetPrivateGroupChannelMembersResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            /// <summary>
            /// The JSON key is user_ids, yet each entry is an object with user_id and is_admin
            /// rather than a bare id string.
            /// </summary>
            [JsonProperty("user_ids")]
            public GetPrivateGroupChannelMemberResponseMessageContent[] Members { get; set; }

            public class GetPrivateGroupChannelMemberResponseMessageContent
            {
                [JsonProperty("user_id")]
                public string UserId { get; set; }
                [JsonProperty("is_admin")]
                public bool IsAdmin { get; set; }
            }
        }
    }
}

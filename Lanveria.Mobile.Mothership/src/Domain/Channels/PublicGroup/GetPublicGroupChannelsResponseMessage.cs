/*
 * Describes the JSON shape of the server's reply about public group channels, so Json.NET can map
 * the short snake_case keys onto named properties. The payload holds one channel's id, group name,
 * network, topic and RSA key pair, plus its members with their permission values.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class GetPublicGroupChannelsResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPublicGroupChannelsResponseMessageContent Content { get; set; }

        public class GetPublicGroupChannelsResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("topic")]
            public string Topic { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            /// <summary>
            /// Members stays null when the JSON has no "members" key, so callers must check it
            /// before looping.
            /// </summary>
            [JsonProperty("members")] public GetPublicGroupChannelMemberResponseMessageContent[] Members { get; set; }

            public class GetPublicGroupChannelMemberResponseMessageContent
            {
                [JsonProperty("user_id")]
                public string UserId { get; set; }
                [JsonProperty("permissions")]
                public int Permissions { get; set; }
            }
        }
    }
}

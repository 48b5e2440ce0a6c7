/*
 * Reply describing a private group channel as held on the server. Newtonsoft maps "payload" onto
 * Content. Content carries the channel id, network id, group name and topic, the mute flag, the
 * acknowledgement and broadcast channel ids, the channel's RSA private and public keys, and the
 * member list.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class GetPrivateGroupChannelsResponseMessage : ResponseMessageBase
    {
        /// <summary>
        /// Content is a single object, not an array, so one reply of this type describes one
        /// channel.
        /// </summary>
        [JsonProperty("payload")] public GetPrivateGroupChannelsResponseMessageContent Content { get; set; }

        public class GetPrivateGroupChannelsResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("topic")]
            public string Topic { get; set; }
            [JsonProperty("is_muted")]
            public bool IsMuted { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_brd_id")]
            public string BroadcastChannelId { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            /// <summary>
            /// Same user_id and is_admin shape as in the members reply, but declared as a separate
            /// nested type, so the two are not interchangeable.
            /// </summary>
            [JsonProperty("members")] public GetPrivateGroupChannelMemberResponseMessageContent[] Members { get; set; }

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

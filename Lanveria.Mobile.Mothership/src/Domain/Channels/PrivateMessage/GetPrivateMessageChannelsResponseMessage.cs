/*
 * Reply describing a one-to-one message channel. Newtonsoft reads "payload" into Content, which
 * holds the channel and network ids, the acknowledgement channel id, the channel's RSA key pair
 * and the members.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class GetPrivateMessageChannelsResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")] public GetPrivateMessageChannelsResponseMessageContent Content { get; set; }

        public class GetPrivateMessageChannelsResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            /// <summary>
            /// Member entries carry only a user id; unlike the group replies there is no admin flag
            /// and no broadcast channel id.
            /// </summary>
            [JsonProperty("members")] public GetPrivateMessageChannelMemberResponseMessageContent[] Members { get; set; }

            public class GetPrivateMessageChannelMemberResponseMessageContent
            {
                [JsonProperty("user_id")]
                public string UserId { get; set; }
            }
        }
    }
}

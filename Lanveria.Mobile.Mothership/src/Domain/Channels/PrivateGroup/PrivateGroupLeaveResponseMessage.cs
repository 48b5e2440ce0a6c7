/*
 * Deserialization shape for the server's reply when a member leaves a private group. The payload
 * holds the channel, the network, the departed user and a signature.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupLeaveResponseMessage: ResponseMessageBase, PrivateGroupResponseMessage
    {
        [JsonProperty("payload")] public PrivateGroupLeaveResponseMessageContent Content { get; set; }

        /// <summary>
        /// Joins the mapped type name, an underscore and the departed user's id. A mapping value T
        /// and user u7 give "T_u7". Reading it needs Content to be set.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupLeaveResponseMessage)] + "_"
                                         + Content.UserId;

        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupLeaveResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("user_id")]
            public string UserId { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

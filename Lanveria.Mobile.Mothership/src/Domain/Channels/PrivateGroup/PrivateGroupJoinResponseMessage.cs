/*
 * Deserialization shape for the server's join reply. It carries the joined user, its admin flag
 * and a signature, and exposes the digest and received signature for the private group response
 * interface.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupJoinResponseMessage: ResponseMessageBase, PrivateGroupResponseMessage
    {
        [JsonProperty("payload")] public PrivateGroupJoinResponseMessageContent Content { get; set; }

        /// <summary>
        /// Unlike the leave replies, the digest ends with the name of the channel the message
        /// arrived on, not a payload value. While that name is null, the result is only the type
        /// name plus an underscore.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupJoinResponseMessage)] + "_"
                                         + NameOfChannelReceivedOn;

        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupJoinResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("user_id")]
            public string UserId { get; set; }
            [JsonProperty("is_admin")]
            public bool IsAdmin { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

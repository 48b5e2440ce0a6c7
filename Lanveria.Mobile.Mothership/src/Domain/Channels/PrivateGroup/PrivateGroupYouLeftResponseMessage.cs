/*
 * Deserialization shape for the server's reply telling this user it has left a private group. The
 * payload holds the channel, network, user and signature.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupYouLeftResponseMessage: ResponseMessageBase, PrivateGroupResponseMessage
    {
        [JsonProperty("payload")] public PrivateGroupYouLeftResponseMessageContent Content { get; set; }

        /// <summary>
        /// Built the same way as the leave reply's digest, from the mapped type name, an underscore
        /// and the payload's user id. Only the mapped type name differs.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupYouLeftResponseMessage)] + "_"
                                         + Content.UserId;

        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupYouLeftResponseMessageContent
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

/*
 * Models the server's JSON reply to a topic change, with its fields nested under "payload".
 * SignatureDigest joins this type's entry in LanveriaMessageTypeMapping with the new topic rather
 * than a user id. SignatureReceived and NetworkId read straight from Content.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChangeTopicResponseMessage : ResponseMessageBase, ServerResponseMessage, ResponseMessage
    {
        [JsonProperty(PropertyName = "payload")]
        public PrivateGroupChangeTopicResponseMessageContent Content { get; set; }

        /// <summary>
        /// Reading this before Content is set throws a NullReferenceException. A null Topic makes
        /// the digest end in "_".
        /// </summary>
        public string SignatureDigest =>
            $"{LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupChangeTopicResponseMessage)]}_{Content.Topic}";

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupChangeTopicResponseMessageContent
        {
            [JsonProperty(PropertyName = "cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty(PropertyName = "net_id")]
            public string NetworkId { get; set; }

            [JsonProperty(PropertyName = "topic")]
            public string Topic { get; set; }

            [JsonProperty(PropertyName = "signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * Models the server's JSON reply reporting that a private-group member became an admin, with its
 * fields nested under "payload". SignatureDigest joins this type's entry in
 * LanveriaMessageTypeMapping with the promoted user id, and SignatureReceived exposes the
 * signature the payload carried.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupAdminPromotedResponseMessage : ResponseMessageBase, ServerResponseMessage, ResponseMessage,
        PrivateGroupResponseMessage
    {
        [JsonProperty(PropertyName = "payload")]
        public PrivateGroupAdminPromotedResponseMessageContent Content { get; set; }

        /// <summary>
        /// Content must be deserialized before these getters are read, because each one
        /// dereferences it. For a user id "u1", the digest has the form "&lt;mapped type&gt;_u1".
        /// </summary>
        public string SignatureDigest =>
            $"{LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupAdminPromotedResponseMessage)]}_{Content.UserId}";

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupAdminPromotedResponseMessageContent
        {
            [JsonProperty(PropertyName = "cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty(PropertyName = "net_id")]
            public string NetworkId { get; set; }

            [JsonProperty(PropertyName = "user_id")]
            public string UserId { get; set; }

            [JsonProperty(PropertyName = "signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * Models a server message announcing that a patient group member was promoted to admin. Its fields
 * are taken from the "payload" object through snake_case JSON keys.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupAdminPromotedResponseMessage : ResponseMessageBase, PatientGroupResponseMessage
    {
        [JsonProperty("payload")]
        public PatientGroupAdminPromotedResponseMessageContent Content { get; set; }

        /// <summary>
        /// The digest has the same shape as the demoted message: this type's mapped name, an
        /// underscore, then the user id.
        /// </summary>
        public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(PatientGroupAdminPromotedResponseMessage)]}_{Content.UserId}";
        /// <summary>
        /// Like the other derived values, this reads Content on every access and throws when
        /// Content is null.
        /// </summary>
        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;
        
        public string NameOfChannelReceivedOn { get; set; }

        public class PatientGroupAdminPromotedResponseMessageContent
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

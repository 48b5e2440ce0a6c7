using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupLeaveResponseMessage : ResponseMessageBase, ServerResponseMessage, PatientGroupResponseMessage
    {
        [JsonProperty("payload")]
        public PatientGroupLeaveResponseMessageContent Content { get; set; }

        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PatientGroupLeaveResponseMessage)] + "_" + Content.UserId; //Signing with User Id since we can never rely on channel id to get user specific response (now changed due to the group is flat, when one member leaves it will get removed from entire group)

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PatientGroupLeaveResponseMessageContent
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

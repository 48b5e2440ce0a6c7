/*
 * Deserialization shape for the server's rename reply. The payload holds the channel, network, new
 * group name and signature, and the digest and received signature are exposed for the server
 * response interface.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupRenameResponseMessage: ResponseMessageBase, ServerResponseMessage
    {
        [JsonProperty("payload")] public PrivateGroupRenameResponseMessageContent Content { get; set; }

        /// <summary>
        /// The digest ends with the new group name, so a mapping value T and name N give "T_N".
        /// Content must be set to read it.
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(PrivateGroupRenameResponseMessage)] + "_"
                                         + Content.GroupName;

        public string SignatureReceived => Content.Signature;
        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class PrivateGroupRenameResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("grp_name")]
            public string GroupName { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

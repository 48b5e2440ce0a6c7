/*
 * Deserialized server response whose JSON payload object carries a network id, a user id, a list
 * of channel ids and a signature. The outer properties that satisfy ServerResponseMessage are
 * computed from that payload rather than stored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public class RestoreMessageHistoryResponseMessage : ResponseMessageBase, ServerResponseMessage
    {
        /// <summary>
        /// SignatureDigest, SignatureReceived and NetworkId all read through Content, so each
        /// throws NullReferenceException when the payload key is absent. SignatureDigest is the
        /// string mapped to this type in LanveriaMessageTypeMapping, then an underscore, then the
        /// payload's user id.
        /// </summary>
        [JsonProperty("payload")]
        public RestoreMessageHistoryResponseMessageContent Content { get; set; }

        /// <summary>
        /// Gets the SignatureDigest for the current RestoreMessageHistoryResponseMessage
        /// </summary>
        public string SignatureDigest => LanveriaMessageTypeMapping.Mapping[typeof(RestoreMessageHistoryResponseMessage)] + "_" + Content.UserId;

        /// <summary>
        /// Gets the SignatureReceived for the current RestoreMessageHistoryResponseMessage
        /// </summary>
        public string SignatureReceived => Content.Signature;

        /// <summary>
        /// Get the network ID
        /// </summary>
        public string NetworkId => Content.NetworkId;

        /// <summary>
        /// Gets/Sets NameOfChannelReceivedOn
        /// </summary>
        public string NameOfChannelReceivedOn { get; set; }

        public class RestoreMessageHistoryResponseMessageContent
        {
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_id")]
            public string UserId { get; set; }

            /// <summary>
            /// Passed unchanged into RestoreMessageHistory.ServerChannelIds, and left null when the
            /// cnl_ids key is missing.
            /// </summary>
            [JsonProperty("cnl_ids")]
            public List<string> ChannelIds { get; set; }
                        
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

/*
 * Deserialization shape for the server's reply to opening a patient group channel. It also exposes
 * signature and time token members for the interfaces it implements. The digest is built from the
 * mapped message type and the channel id, while the received signature comes from the payload.
 * Patient identifiers and details are split from the pipe-separated detail text.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Newtonsoft.Json;
using System.Linq;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class OpenPatientGroupChannelResponseMessage : ResponseMessageBase,
        ServerResponseMessage, MessageWithTimeToken
    {
        [JsonProperty("payload")] public OpenPatientGroupChannelResponseMessageContent Content { get; set; }

        /// <summary>
        /// Joins the mapped type name, an underscore, then the payload's channel id. A mapping
        /// value T and channel c1 give "T_c1". Reading it needs Content to be set.
        /// </summary>
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(OpenPatientGroupChannelResponseMessage)] + "_" +
            Content.ChannelId;

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public long TimeToken { get; set; }

        public class OpenPatientGroupChannelResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }
            [JsonProperty("grp_name")]
            public string PatientName { get; set; }
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            /// <summary>
            /// This reply reads the patient text from the detail key, whereas the listing and
            /// details replies read it from topic.
            /// </summary>
            [JsonProperty("detail")]
            public string Detail { get; set; }
            [JsonProperty("hl7")]
            public string HL7Data { get; set; }
            public string PatientIdentifiers => Detail?.Split('|')[0].Trim() ?? "";
            public string PatientDetails => Detail?.Split('|').ElementAtOrDefault(1)?.Trim() ?? "";
            [JsonProperty("is_muted")]
            public bool IsMuted { get; set; }
            [JsonProperty("cnl_enc_key_ver")]
            public string ChannelEncryptionKeyVersion { get; set; }
            [JsonProperty("client_id")]
            public string MessageCorrelationId { get; set; }
            [JsonProperty("cnl_ack_id")]
            public string AcknowledgementChannelId { get; set; }
            [JsonProperty("cnl_brd_id")]
            public string BroadcastChannelId { get; set; }
            [JsonProperty("cnl_enc_private_key")]
            public string ChannelPrivateKey { get; set; }
            [JsonProperty("cnl_enc_public_key")]
            public string ChannelPublicKey { get; set; }
            /// <summary>
            /// No null handling is set here, so this key must be a number or absent for
            /// deserialization into the long to succeed.
            /// </summary>
            [JsonProperty("first_message_timestamp")]
            public long FirstMessageTimeToken { get; set; }
            [JsonProperty("signature")]
            public string Signature { get; set; }
        }
    }
}

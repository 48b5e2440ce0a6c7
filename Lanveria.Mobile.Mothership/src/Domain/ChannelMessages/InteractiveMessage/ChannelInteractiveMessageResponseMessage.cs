/*
 * Deserializes the server's JSON for an interactive message. Its payload holds ids, send time,
 * signature, text and a list of templated attachments with buttons. SignatureDigest and
 * SignatureReceived supply what a signature check needs: the expected digest and the signature
 * that came in the payload. NetworkId is lifted out of the payload so callers need not reach into
 * Content.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    public class ChannelInteractiveMessageResponseMessage : ResponseMessageBase, ServerResponseMessage
    {
        [JsonProperty("payload")]
        public ChannelInteractiveMessageResponseMessageContent Content { get; set; }

        /// <summary>
        /// The message-type code and MessageId joined with an underscore; a code "T" and MessageId
        /// "m1" give "T_m1". It reads Content, so the payload must be deserialized first.
        /// </summary>
        public string SignatureDigest =>
            LanveriaMessageTypeMapping.Mapping[typeof(ChannelInteractiveMessageResponseMessage)] + "_" + Content.MessageId;

        public string SignatureReceived => Content.Signature;

        public string NetworkId => Content.NetworkId;

        public string NameOfChannelReceivedOn { get; set; }

        public class ChannelInteractiveMessageResponseMessageContent
        {
            [JsonProperty("cnl_id")]
            public string ChannelId { get; set; }

            [JsonProperty("net_id")]
            public string NetworkId { get; set; }
            [JsonProperty("mid")]
            public string MessageId { get; set; }

            [JsonProperty("ts")]
            public DateTime TimeSent { get; set; }

            [JsonProperty("signature")]
            public string Signature { get; set; }

            [JsonProperty("text")]
            public string Text { get; set; }

            [JsonProperty("attachments")]
            public List<ChannelInteractiveMessageResponseMessageAttachmentsContent> Attachments { get; set; }

            /// <summary>
            /// JsonIgnore keeps this derived value out of serialization. Null Attachments gives an
            /// empty string, an empty list gives "[]", and the Text field is never included.
            /// </summary>
            [JsonIgnore]
            public string Content => Attachments == null ? string.Empty : JsonConvert.SerializeObject(Attachments);
        }

        /// <summary>
        /// One attachment: a template type, its text and its list of buttons.
        /// </summary>
        public class ChannelInteractiveMessageResponseMessageAttachmentsContent
        {
            [JsonProperty("template_type")]
            public string TemplateType { get; set; }
            [JsonProperty("text")]
            public string Text { get; set; }
            [JsonProperty("buttons")]
            public List<ChannelInteractiveMessageResponseMessageAttachmentsButtonsContent> Buttons { get; set; }
        }

        /// <summary>
        /// One button. Every field, including webview_height_ratio, is kept as a raw string from
        /// the JSON.
        /// </summary>
        public class ChannelInteractiveMessageResponseMessageAttachmentsButtonsContent
        {
            [JsonProperty("text")]
            public string Text { get; set; }
            [JsonProperty("type")]
            public string Type { get; set; }
            [JsonProperty("payload")]
            public string Payload { get; set; }
            [JsonProperty("webview_height_ratio")]
            public string WebviewHeightRatio { get; set; }
            [JsonProperty("url")]
            public string Url { get; set; }
            [JsonProperty("url_type")]
            public string UrlType { get; set; }
        }
    }
}

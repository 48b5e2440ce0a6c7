/*
 * Messages for issuing a form to recipients and reading the result. The request names the network,
 * the form, a recipient type and a list of recipient ids. The reply wraps ok, error and data,
 * where data lists one issued form per recipient with its request id and an interactive message
 * attachment.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using static Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage.ChannelInteractiveMessageResponseMessage;

namespace Lanveria.Mobile.Mothership.Domain.Forms
{
    public class RequestFormRequestMessage
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }

        [JsonProperty("form_id")]
        public string FormId { get; set; }

        /// <summary>
        /// RecipientTypeEnum comes in through the using static import of
        /// ChannelInteractiveMessageResponseMessage.
        /// </summary>
        [JsonProperty("recipient_type")]
        public RecipientTypeEnum RecipientType { get; set; }

        /// <summary>
        /// Each recipient is an object with a recipient_id, not a bare string.
        /// </summary>
        [JsonProperty("recipients")]
        public List<RequestFormRecipient> Recipients { get; set; }
    }

    public class RequestFormRecipient
    {
        [JsonProperty("recipient_id")]
        public string RecipientId { get; set; }
    }

    public class RequestFormResponseMessage
    {
        [JsonProperty("ok")]
        public bool ResponseSuccess { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("data")]
        public RequestFormListData data { get; set; }
    }

    public class RequestFormListData
    {
        [JsonProperty("issued_forms")]
        public List<IssuedForms> IssuedForms { get; set; }
    }

    /// <summary>
    /// Links a request id to the recipient it was issued to, plus the attachment returned for that
    /// recipient.
    /// </summary>
    public class IssuedForms
    {
        [JsonProperty("request_id")]
        public string RequestId { get; set; }
        [JsonProperty("recipient_id")]
        public string RecipientId { get; set; }
        [JsonProperty("attachment")]
        public ChannelInteractiveMessageResponseMessageAttachmentsContent Attachment { get; set; }
    }
}

/*
 * Envelope and view model for listing forms. FormsListDataResponseMessage carries ok, error and
 * data; data holds the network id and the list of forms. FormsListing is the app-side form entry,
 * built either from explicit values or from one FormsListResponseMessage.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Forms
{
    public class FormsListDataResponseMessage
    {
        [JsonProperty("ok")]
        public bool ResponseSuccess { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        /// <summary>
        /// Null when the reply has no data key.
        /// </summary>
        [JsonProperty("data")]
        public FormsListData data { get; set; }
    }

    public class FormsListData
    {
        [JsonProperty("network_id")]
        public string NetworkId { get; set; }

        /// <summary>
        /// The JSON key is schemas, but it fills the property named forms.
        /// </summary>
        [JsonProperty("schemas")]
        public List<  FormsListResponseMessage> forms { get; set; }
    }

    public class FormsListing
    {
        public string FormName { get; set; }

        public string FormId { get; set; }

        public string Description { get; set; }

        public FormsListing(string formName, string formId, string description)
        {
            FormName = formName;
            FormId = formId;
            Description = description;
        }

        /// <summary>
        /// Copies name, id and description; a null message throws.
        /// </summary>
        public FormsListing(FormsListResponseMessage responseMessage)
        {
            FormName = responseMessage.FormName;
            FormId = responseMessage.FormId;
            Description = responseMessage.Description;
        }
    }
}

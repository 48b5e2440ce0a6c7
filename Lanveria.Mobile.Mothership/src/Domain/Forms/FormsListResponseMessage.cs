/*
 * One form entry as read from JSON: its name, form_id and description.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Forms
{
    public class FormsListResponseMessage
    {
        [JsonProperty("name")]
        public string FormName { get; set; }

        [JsonProperty("form_id")]
        public string FormId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
        
    }
}

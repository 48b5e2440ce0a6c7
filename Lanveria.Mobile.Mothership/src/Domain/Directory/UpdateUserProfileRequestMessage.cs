/*
 * Partial-update request body for a user profile. Json.NET calls each ShouldSerialize method to
 * decide whether the matching property is written, and each method returns its Serialize flag. The
 * flags are JsonIgnore, so they never appear in the body. A new instance has every flag false and
 * serialises to {}; setting Title to "Dr" and SerializeTitle to true, with all other flags left
 * false, gives {"title":"Dr"}.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class UpdateUserProfileRequestMessage
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("job_title")]
        public string JobTitle { get; set; }

        [JsonProperty("speciality")]
        public string Speciality { get; set; }

        [JsonProperty("first_names")]
        public string FirstName { get; set; }

        [JsonProperty("surname")]
        public string LastName { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        /// <summary>
        /// A false visibility value is sent only when SerializeEmailVisiblePublic is true;
        /// otherwise the key is left out of the body.
        /// </summary>
        [JsonProperty("email_visible_public")]
        public bool EmailVisiblePublic { get; set; }

        [JsonProperty("mobile_visible_public")]
        public bool MobileVisiblePublic { get; set; }

        /// <summary>
        /// Set a flag together with its value; setting only the value sends nothing.
        /// </summary>
        [JsonIgnore]
        public bool SerializeEmail { get; set; }

        [JsonIgnore]
        public bool SerializeTitle { get; set; }

        [JsonIgnore]
        public bool SerializeJobTitle { get; set; }

        [JsonIgnore]
        public bool SerializeSpeciality { get; set; }

        [JsonIgnore]
        public bool SerializeFirstName { get; set; }

        [JsonIgnore]
        public bool SerializeLastName { get; set; }

        [JsonIgnore]
        public bool SerializeMobile { get; set; }

        [JsonIgnore]
        public bool SerializeEmailVisiblePublic { get; set; }

        [JsonIgnore]
        public bool SerializeMobileVisiblePublic { get; set; }

        /// <summary>
        /// Found by name: Json.NET pairs ShouldSerializeEmail with the Email property, so renaming
        /// either one breaks the pairing.
        /// </summary>
        public bool ShouldSerializeEmail()
        {
            return SerializeEmail;
        }

        public bool ShouldSerializeTitle()
        {
            return SerializeTitle;
        }

        public bool ShouldSerializeJobTitle()
        {
            return SerializeJobTitle;
        }

        public bool ShouldSerializeSpeciality()
        {
            return SerializeSpeciality;
        }

        public bool ShouldSerializeFirstName()
        {
            return SerializeFirstName;
        }

        public bool ShouldSerializeLastName()
        {
            return SerializeLastName;
        }

        public bool ShouldSerializeMobile()
        {
            return SerializeMobile;
        }

        /// <summary>
        /// The order of these methods does not matter, since each is matched by name.
        /// </summary>
        public bool ShouldSerializeMobileVisiblePublic()
        {
            return SerializeMobileVisiblePublic;
        }

        public bool ShouldSerializeEmailVisiblePublic()
        {
            return SerializeEmailVisiblePublic;
        }
    }
}

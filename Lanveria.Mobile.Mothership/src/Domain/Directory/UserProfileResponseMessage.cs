/*
 * Deserialised profile of one user; the UserProfile constructor maps it onto the app's model.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Directory
{
    public class UserProfileResponseMessage : ResponseMessageBase
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("job_title")]
        public string JobTitle { get; set; }

        [JsonProperty("speciality")]
        public string Speciality { get; set; }

        /// <summary>
        /// The first_names and surname keys fill FirstName and LastName.
        /// </summary>
        [JsonProperty("first_names")]
        public string FirstName { get; set; }

        [JsonProperty("surname")]
        public string LastName { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("profile_thumbnail")]
        public string ProfileThumbnailUrl { get; set; }

        /// <summary>
        /// Kept separately from profile_thumbnail; UserProfile stores it as
        /// NotUsed_ProfileImageUrl.
        /// </summary>
        [JsonProperty("profile_image")]
        public string ProfileImageUrl { get; set; }

        [JsonProperty("on_call")]
        public bool OnCall { get; set; }

        /// <summary>
        /// These flags, and on_call, read as false when missing from the JSON.
        /// </summary>
        [JsonProperty("email_visible_public")]
        public bool EmailVisiblePublic { get; set; }

        [JsonProperty("mobile_visible_public")]
        public bool MobileVisiblePublic { get; set; }
    }
}

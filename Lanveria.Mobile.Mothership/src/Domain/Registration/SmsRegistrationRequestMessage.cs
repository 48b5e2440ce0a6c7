/*
 * JSON body for the SMS registration call, mapping each form field to the server's key names, such
 * as first_names and surname. The invite number goes out as sms_invite and the registrant's own
 * number as mobile.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class SmsRegistrationRequestMessage
    {
        [JsonProperty("token")]
        public string InviteToken { get; set; }

        /// <summary>
        /// SmsRegistration.Submit never sets this property, so it is serialized with whatever the
        /// serializer does for a null value.
        /// </summary>
        [JsonProperty("username")]
        public string Username_Deprecated { get; set; }

        [JsonProperty("sms_invite")]
        public string InviteMobileNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("first_names")]
        public string FirstName { get; set; }

        [JsonProperty("surname")]
        public string LastName { get; set; }

        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("job_title")]
        public string JobTitle { get; set; }

        [JsonProperty("speciality")]
        public string Speciality { get; set; }
    }
}

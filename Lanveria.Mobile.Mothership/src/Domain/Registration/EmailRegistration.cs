/*
 * Holds the fields of an invite-based registration form and sends them to the server. The
 * parameterized constructor reduces the invite code to letters and digits, copies the invite email
 * into the registration email and, through the default constructor, presets the dialing code.
 * Validate posts only the invite email and token, and Submit posts the whole form. Both return the
 * decoded reply on an HTTP success and null on a failure status or on any exception, which is
 * logged. Callers therefore cannot tell a server rejection from a network or input error.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class EmailRegistration : RegistrationModel
    {
        public String InviteEmail
        {
            get => _inviteEmail;
            // The setter trims the value and keeps null as null; InviteCode below works the same
            // way.
            set => _inviteEmail = value?.Trim();
        }
        private String _inviteEmail;

        public String InviteCode
        {
            get => _inviteCode;
            set => _inviteCode = value?.Trim();
        }
        private String _inviteCode;

        public String RegistrationEmail { get; set; }

        public String Title { get; set; }
        public String FirstName { get; set; }
        public String LastName { get; set; }
        public String MobileNumberDialingCode { get; set; }
        public String MobileNumberPhoneNumber { get; set; }
        public String MobileNumber { get; set; }
        public String JobTitle { get; set; }

        public String Speciality { get; set; }

        public EmailRegistration()
        {
            // Both constructors run this, because the parameterized one chains to it with this().
            MobileNumberDialingCode = "27";
        }

        public EmailRegistration(String inviteEmail, String inviteCode) : this()
        {
            // Regex.Replace throws ArgumentNullException on a null string, so a null inviteCode
            // makes this constructor throw.
            InviteCode = FormatInviteCode(inviteCode);
            InviteEmail = inviteEmail;
            // The registration email starts out equal to the invite email, but it can be edited on
            // its own while the invite email keeps the address the invitation was sent to.
            RegistrationEmail = inviteEmail;
        }

        private String FormatInviteCode(String inviteCode)
        {
            // Removes every character that is not an ASCII letter or digit, for example "AB-12 cd"
            // becomes "AB12cd".
            return Regex.Replace(inviteCode, "[^0-9A-Za-z]", "");
        }

        public async Task<AuthenticationResponseMessage> Submit(ApiClient client, String endpoint)
        {
            try
            {
                // Every field except Speciality is trimmed with no null check, so a null field
                // throws NullReferenceException, which the catch logs before returning null. Only
                // MobileNumber is sent; MobileNumberDialingCode and MobileNumberPhoneNumber are
                // not part of the message.
                var submission = new EmailRegistrationRequestMessage
                {
                    InviteEmail = InviteEmail.Trim(),
                    InviteToken = InviteCode.Trim(),
                    Email = RegistrationEmail.Trim(),
                    Title = Title.Trim(),
                    FirstName = FirstName.Trim(),
                    LastName = LastName.Trim(),
                    Mobile = MobileNumber.Trim(),
                    JobTitle = JobTitle.Trim(),
                    Speciality = Speciality?.Trim()
                }.EncodeMessage();

                // No API token is sent here (false and null), and a 120-second TimeSpan is passed
                // to the client along with the retry arguments.
                var result = await client.PostAsyncWithRetry(new Uri(endpoint), submission, 3, 1000, false, null, TimeSpan.FromSeconds(120));
                if (result.IsSuccessStatusCode)
                    return result.Response.DecodeMessage<AuthenticationResponseMessage>();
                // A non-success status returns null without decoding the body, so any server error
                // details are dropped.
                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        public async Task<ValidateEmailRegistrationTokenResponseMessage> Validate(ApiClient client, String endpoint)
        {
            try
            {
                // Both invite fields must be non-null, or the Trim call throws and the method
                // returns null.
                var validation = new ValidateEmailRegistrationTokenRequestMessage
                {
                    InviteEmail = InviteEmail.Trim(),
                    InviteToken = InviteCode.Trim()
                }.EncodeMessage();

                var result = await client.PostAsyncWithRetry(new Uri(endpoint), validation, 3, 1000, false, null, TimeSpan.FromSeconds(120));

                if (result.IsSuccessStatusCode)
                    return result.Response.DecodeMessage<ValidateEmailRegistrationTokenResponseMessage>();
                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }

    /// <summary>
    /// Submit never assigns Username_Deprecated, so it stays null in every message it builds.
    /// </summary>
    public class EmailRegistrationRequestMessage
    {
        [JsonProperty("token")]
        public String InviteToken { get; set; }
        [JsonProperty("username")]
        public String Username_Deprecated { get; set; }
        [JsonProperty("email_invite")]
        public String InviteEmail { get; set; }
        [JsonProperty("email")]
        public String Email { get; set; }
        [JsonProperty("first_names")]
        public String FirstName { get; set; }
        [JsonProperty("surname")]
        public String LastName { get; set; }
        [JsonProperty("mobile")]
        public String Mobile { get; set; }
        [JsonProperty("title")]
        public String Title { get; set; }
        [JsonProperty("job_title")]
        public String JobTitle { get; set; }
        [JsonProperty("speciality")]
        public String Speciality { get; set; }
    }
}

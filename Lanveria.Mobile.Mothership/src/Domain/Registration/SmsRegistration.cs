/*
 * Collects an SMS-invite registration form and posts it to a server endpoint. Validate checks the
 * invite code against the invited mobile number, and Submit sends the full registration. Both
 * encode a request message with EncodeMessage, post it through ApiClient.PostAsyncWithRetry, and
 * decode the reply only on a success status. Any failure ends as a null result: an exception is
 * logged, while a non-success status is not.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Validation;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

using static Lanveria.Mobile.Mothership.Infrastructure.Protocol.LanveriaMessageExtensions;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{

    public class SmsRegistration : RegistrationModel
    {
        private string _inviteMobileNumberDialingCode;
        public string  InviteMobileNumberDialingCode
        {
            get { return _inviteMobileNumberDialingCode; }
            // The invite setters trim surrounding whitespace, and null stays null.
            set { _inviteMobileNumberDialingCode = value?.Trim(); }
        }

        private string _inviteMobileNumberPhoneNumber;
        public string InviteMobileNumberPhoneNumber
        {
            get { return _inviteMobileNumberPhoneNumber; }
            set { _inviteMobileNumberPhoneNumber = value?.Trim(); }
        }

        private string _inviteCode;
        public string InviteCode
        {
            get { return _inviteCode; }
            set { _inviteCode = value?.Trim(); }
        }


        public string RegistrationEmail { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        public string MobileNumberDialingCode { get; set; }
        public string MobileNumberPhoneNumber { get; set; }
        public string MobileNumber { get; set; }

        public string JobTitle { get; set; }
        public string Speciality { get; set; }

        public SmsRegistration()
        {
            // Only MobileNumberDialingCode gets a default; the invite dialing code starts null
            // until set.
            MobileNumberDialingCode = "27";
        }

        public SmsRegistration(string inviteMobileNumberDialingCode, string inviteMobileNumberPhoneNumber, string inviteCode) : this()
        {
            // The code is cleaned by FormatInviteCode first, and the setter then trims it.
            InviteCode = FormatInviteCode(inviteCode);
            InviteMobileNumberPhoneNumber = inviteMobileNumberPhoneNumber;
            InviteMobileNumberDialingCode = inviteMobileNumberDialingCode;
        }

        private string FormatInviteCode(string inviteCode)
        {
            // Removes every character that is not an ASCII letter or digit and upper-cases the
            // rest. For example, " ab-12 cd" becomes "AB12CD", and null becomes an empty string.
            return Regex.Replace(inviteCode ?? "", "[^0-9A-Za-z]", "")?.ToUpper();
        }

        private string FormatMobileNumber()
        {
            // Builds the invite number from the invite dialing code and phone number through
            // MobileNumberValidation. The registrant's own mobile is sent separately.
            return MobileNumberValidation.FormatMobile(InviteMobileNumberDialingCode, InviteMobileNumberPhoneNumber);
        }

        public async Task<AuthenticationResponseMessage> Submit(ApiClient client, string endpoint)
        {
            try
            {
                // Title, FirstName, LastName, MobileNumber, JobTitle and InviteCode are trimmed
                // without null checks, so each must be set before Submit; a null one throws here
                // and the call returns null. RegistrationEmail and Speciality may be null.
                string body = new SmsRegistrationRequestMessage()
                {
                    InviteMobileNumber = FormatMobileNumber(),
                    InviteToken = InviteCode.ToUpper().Trim(),
                    Email = RegistrationEmail?.Trim(),
                    Title = Title.Trim(),
                    FirstName = FirstName.Trim(),
                    LastName = LastName.Trim(),
                    Mobile = MobileNumber.Trim(),
                    JobTitle = JobTitle.Trim(),
                    Speciality = Speciality?.Trim(),
                }.EncodeMessage();

                LogManager.Debug("Sending SMS registration request");

                // Passes 3 and 1000 to the retry call with a 120-second timeout. A malformed
                // endpoint makes new Uri throw, which is caught below and also yields null.
                var response = await client.PostAsyncWithRetry(new Uri(endpoint), body, 3, 1000, false, null, TimeSpan.FromSeconds(120));

                if (response.IsSuccessStatusCode)
                {
                    // Only a success status is decoded; any other status falls through to null
                    // without logging.
                    return response.Response.DecodeMessage<AuthenticationResponseMessage>();
                }
                return null;
            }
            catch(Exception e)
            {
                LogManager.Error(e.Message,e);
                return null;
            }
        }

        public async Task<ValidateSmsRegistrationTokenResponseMessage> Validate(ApiClient client, string endpoint)
        {
            try
            {
                // Sends only the formatted invite number and the upper-cased invite code, so just
                // those fields need to be set before Validate.
                string body = new ValidateSmsRegistrationTokenRequestMessage()
                {
                    MobileNumber = FormatMobileNumber(),
                    InviteToken = InviteCode.ToUpper().Trim(),
                }.EncodeMessage();

                LogManager.Debug("Sending SMS registration token validation request");

                // Uses the same retry values and timeout as Submit, so both calls behave alike on
                // slow or failing networks.
                var response = await client.PostAsyncWithRetry(new Uri(endpoint), body, 3, 1000, false, null, TimeSpan.FromSeconds(120));

                if (response.IsSuccessStatusCode)
                {
                    return response.Response.DecodeMessage<ValidateSmsRegistrationTokenResponseMessage>();
                }
                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
    }
}

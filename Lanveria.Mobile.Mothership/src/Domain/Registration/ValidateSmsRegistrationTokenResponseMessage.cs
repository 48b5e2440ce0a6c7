/*
 * Response to the SMS token check. Its payload gives a network id and a mobile number string, read
 * from net_id and referral.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class ValidateSmsRegistrationTokenResponseMessage : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public ValidateEmailRegistrationTokenResponseMessageContent Content { get; set; }

        /// <summary>
        /// This nested type shares the email response's class name but is a separate class, with
        /// ValidatedMobileNumber in place of ValidatedEmail.
        /// </summary>
        public class ValidateEmailRegistrationTokenResponseMessageContent
        {
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("referral")]
            public string ValidatedMobileNumber { get; set; }
        }
    }
}

/*
 * JSON body pairing the invite token with the formatted invite mobile number, under the keys token
 * and mobile.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class ValidateSmsRegistrationTokenRequestMessage
    {
        [JsonProperty("token")]
        public string InviteToken { get; set; }

        [JsonProperty("mobile")]
        public string MobileNumber { get; set; }
    }
}

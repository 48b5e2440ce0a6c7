/*
 * JSON body pairing an invite token with an invited email address, sent as token and email_invite.
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Registration
{
    public class ValidateEmailRegistrationTokenRequestMessage
    {
        [JsonProperty("token")]
        public string InviteToken { get; set; }

        [JsonProperty("email_invite")]
        public string InviteEmail { get; set; }
    }
}

/*
 * Holds an email address and a token, which Newtonsoft.Json serializes under the keys "email" and
 * "token".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public class AuthenticateWithEmailTokenRequestMessage
    {
        [JsonProperty("email")]
		public string EmailAddress { get; set; }

		[JsonProperty("token")]
		public string Token { get; set; }

		/// <summary>
		/// Both values are stored as given, with no checks for null or empty.
		/// </summary>
		public AuthenticateWithEmailTokenRequestMessage(string emailAddress, string token)
		{
			EmailAddress = emailAddress;
			Token = token;
		}
    }
}

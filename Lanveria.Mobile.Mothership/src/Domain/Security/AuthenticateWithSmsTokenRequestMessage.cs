/*
 * Holds a mobile number and a token, which Newtonsoft.Json serializes under the keys "mobile" and
 * "token".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	public class AuthenticateWithSmsTokenRequestMessage
	{
		[JsonProperty("mobile")]
		public string MobileNumber { get; set; }

		[JsonProperty("token")]
		public string Token { get; set; }

		/// <summary>
		/// Both values are stored as given, with no checks for null or empty.
		/// </summary>
		public AuthenticateWithSmsTokenRequestMessage(string mobileNumber, string token)
		{
			MobileNumber = mobileNumber;
			Token = token;
		}
	}
}

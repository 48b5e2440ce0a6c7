/*
 * Holds a username and password, which Newtonsoft.Json serializes under the keys "username" and
 * "password".
 */
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	public class AuthenticateWithPasswordRequestMessage
	{
		[JsonProperty("username")]
		public string Username { get; set; }

		[JsonProperty("password")]
		public string Password { get; set; }

		/// <summary>
		/// Both values are stored as given, with no checks for null or empty.
		/// </summary>
		public AuthenticateWithPasswordRequestMessage(string username, string password)
		{
			Username = username;
			Password = password;
		}
	}
}

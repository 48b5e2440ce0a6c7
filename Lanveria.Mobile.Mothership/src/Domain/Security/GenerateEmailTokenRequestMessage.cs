using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Message for generating a new login token sent by email.
	/// </summary>
	public class GenerateEmailTokenRequestMessage
	{
		/// <summary>
		/// Email address where the token should be sent
		/// </summary>
		[JsonProperty("email")]
		public string Email { get; set; }

		/// <summary>
		/// Constructor for the message
		/// </summary>
		/// <param name="email">Email to send the token to.</param>
		public GenerateEmailTokenRequestMessage(string email)
		{
			Email = email;
		}
	}
}

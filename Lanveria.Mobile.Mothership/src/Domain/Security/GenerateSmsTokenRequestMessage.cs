using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Message for generating a new login token sent by sms.
	/// </summary>
	public class GenerateSmsTokenRequestMessage
	{
		/// <summary>
		/// Mobile number where the token should be sent
		/// </summary>
		[JsonProperty("mobile")]
		public string Mobile { get; set; }

		/// <summary>
		/// Constructor for the message
		/// </summary>
		/// <param name="mobile">Mobile number to send the token to.</param>
		public GenerateSmsTokenRequestMessage(string mobile)
		{
			this.Mobile = mobile;
		}
	}
}

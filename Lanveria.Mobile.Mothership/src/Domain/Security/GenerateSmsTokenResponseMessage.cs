using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Represents a server response to request for generating a login token sent by sms.
	/// </summary>
	public class GenerateSmsTokenResponseMessage : ResponseMessageBase
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public GenerateSmsTokenResponseMessageContent Content { get; set; }

		/// <summary>
		/// The response content.
		/// </summary>
		public class GenerateSmsTokenResponseMessageContent
		{
			/// <summary>
			/// The mobile number where the token was sent.
			/// </summary>
			[JsonProperty("source")]
			public string Mobile { get; set; }
		}
	}
}

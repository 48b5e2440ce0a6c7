using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Represents a server response to request for generating a login token sent by email.
	/// </summary>
	public class GenerateEmailTokenResponseMessage : ResponseMessageBase
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public GenerateEmailTokenResponseMessageContent Content { get; set; }
		
		/// <summary>
		/// The response content.
		/// </summary>
		public class GenerateEmailTokenResponseMessageContent
		{
			/// <summary>
			/// The email address where the token was sent.
			/// </summary>
			[JsonProperty("source")]
			public string Email { get; set; }
		}
	}
}

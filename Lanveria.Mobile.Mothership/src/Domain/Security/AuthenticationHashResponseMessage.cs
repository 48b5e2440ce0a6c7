using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Users;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	public class AuthenticationHashResponseMessage : ResponseMessageBase
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public AuthenticationHashResponseContent Content { get; set; }

		/// <summary>
		/// The response content.
		/// </summary>
		public class AuthenticationHashResponseContent
		{
			/// <summary>
			/// The database unlock key in encrypted format
			/// </summary>
			[JsonProperty("db_local_key")]
			public string DatabaseKey { get; set; }

			/// <summary>
			/// A hash of the salt during authentication. 
			/// This can be used to generate a master encryption key using a valid password, to allow the issued database key to be decrypted
			/// </summary>
			[JsonProperty("hash")]
			public string Hash { get; set; }
		}
	}
}

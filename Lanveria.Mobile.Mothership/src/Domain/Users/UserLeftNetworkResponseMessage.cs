using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// Represents a server response that a user has left a network.
	/// </summary>
	public class UserLeftNetworkResponseMessage : ResponseMessageBase, ServerResponseMessage
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public UserLeftNetworkResponseMessageContent Content { get; set; }

		/// <summary>
		/// Generates a signature for the message.
		/// Prepends the message type and the id of the user.
		/// </summary>
		public string SignatureDigest
		{
			get 
			{
				return LanveriaMessageTypeMapping.Mapping[typeof(UserLeftNetworkResponseMessage)] + "_" + Content.UserId;
			}
		}

		public string SignatureReceived => Content.Signature;

		public string NetworkId => Content.NetworkId;

        /// <inheritdoc />
        public string NameOfChannelReceivedOn { get; set; }

		/// <summary>
		/// Represents the response content.
		/// </summary>
		public class UserLeftNetworkResponseMessageContent
		{
			/// <summary>
			/// The id of the network the user has left.
			/// </summary>
			[JsonProperty("net_id")]
			public string NetworkId { get; set; }

			/// <summary>
			/// The user id of the user who has left.
			/// </summary>
			[JsonProperty("user_id")]
			public string UserId { get; set; }
			
			/// <summary>
			/// The signature of the message.
			/// </summary>
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}
	}
}

using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// Represents an incoming message that a new user has indentified themself on a network.
	/// </summary>
	public class UserIdentifiedOnNetworkResponseMessage : ResponseMessageBase, ServerResponseMessage
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public UserIdentifiedOnNetworkMessageContent Content { get; set; }

		/// <summary>
		/// Generates a signature for the message.
		/// Prepends the message type and the id of the user.
		/// </summary>
		public string SignatureDigest
		{
			get
			{
				return LanveriaMessageTypeMapping.Mapping[typeof(UserIdentifiedOnNetworkResponseMessage)] + "_" + Content.UserId;
			}
		}

		public string SignatureReceived => Content.Signature;

		public string NetworkId => Content.NetworkId;

        /// <inheritdoc />
        public string NameOfChannelReceivedOn { get; set; }

		/// <summary>
		/// The contents of the message.
		/// </summary>
		public class UserIdentifiedOnNetworkMessageContent
		{
			/// <summary>
			/// The id of the network.
			/// </summary>
			[JsonProperty("net_id")]
			public string NetworkId { get; set; }

			/// <summary>
			/// The user id of the user who has identified themself.
			/// </summary>
			[JsonProperty("user_id")]
			public string UserId { get; set; }

			/// <summary>
			/// The user's public key.
			/// </summary>
			[JsonProperty("user_enc_public_key")]
			public string PublicKey { get; set; }

			/// <summary>
			/// The version of the public key.
			/// </summary>
			[JsonProperty("user_enc_public_key_ver")]
			public string PublicKeyVersion { get; set; }

			/// <summary>
			/// The signature of the message.
			/// </summary>
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}
	}
}

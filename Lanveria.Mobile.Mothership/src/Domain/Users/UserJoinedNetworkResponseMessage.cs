using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.EventManagement;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
	/// <summary>
	/// Represents a server response that a user has joined a network.
	/// </summary>
	public class UserJoinedNetworkResponseMessage : ResponseMessageBase, ServerResponseMessage
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public UserJoinedNetworkResponseMessageContent Content { get; set; }

		/// <summary>
		/// Generates a signature for the message.
		/// Prepends the message type and the id of the user.
		/// </summary>
		public string SignatureDigest
		{
			get 
			{
				return LanveriaMessageTypeMapping.Mapping[typeof(UserJoinedNetworkResponseMessage)] + "_" + Content.UserId;
			}
		}

		public string SignatureReceived => Content.Signature;

		public string NetworkId => Content.NetworkId;

        /// <inheritdoc />
        public string NameOfChannelReceivedOn { get; set; }

		/// <summary>
		/// Represents the response content.
		/// </summary>
		public class UserJoinedNetworkResponseMessageContent
		{
			/// <summary>
			/// The id of the network the user has joined.
			/// </summary>
			[JsonProperty("net_id")]
			public string NetworkId { get; set; }

			/// <summary>
			/// The user id of the user who has joined.
			/// </summary>
			[JsonProperty("user_id")]
			public string UserId { get; set; }

			/// <summary>
			/// First name of the user.
			/// </summary>
			[JsonProperty("first_names")]
			public string FirstName { get; set; }

			/// <summary>
			/// Last name of the user.
			/// </summary>
			[JsonProperty("surname")]
			public string LastName { get; set; }

			/// <summary>
			/// Title of the user.
			/// </summary>
			[JsonProperty("title")]
			public string Title { get; set; }

			/// <summary>
			/// Job title of the user.
			/// </summary>
			[JsonProperty("job_title")]
			public string JobTitle { get; set; }

			/// <summary>
			/// Speciality of the user.
			/// </summary>
			[JsonProperty("speciality")]
			public string Speciality { get; set; }

			/// <summary>
			/// The signature of the message.
			/// </summary>
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}
	}
}

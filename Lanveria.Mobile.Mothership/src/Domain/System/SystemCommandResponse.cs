using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Response that contains content for a command that is to be executed within the app.
	/// </summary>
	public class SystemCommandResponse : ResponseMessageBase, ServerResponseMessage
	{
		/// <summary>
		/// Entrypoint into the response payload.
		/// </summary>
		[JsonProperty("payload")]
		public SystemCommandResponseMessageContent Content { get; set; }

		/// <summary>
		/// Creates a digest (used for building the signature from the message);
		/// Concats the user_id, command, parameter & time sent ticks in that order without a space.
		/// </summary>
		public string SignatureDigest
		{
			get
			{
				return Content.UserId + Content.Command + Content.Parameter + Content.TimeSentTicks;
			}
		}

		/// <summary>
		/// The signature received from the server with the message.
		/// </summary>
		public string SignatureReceived => Content.Signature;

		/// <summary>
		/// Flag indicating whether the message has been encrypted.
		/// </summary>
		[JsonProperty("is_enc")]
		public bool IsEncrypted { get; set; }

        /// <inheritdoc />
        public string NameOfChannelReceivedOn { get; set; }

		/// <summary>
		/// The response content.
		/// </summary>
		public class SystemCommandResponseMessageContent
		{
			/// <summary>
			/// Id of the user who this command is sent to.
			/// </summary>
			[JsonProperty("user_id")]
			public string UserId { get; set; }

			/// <summary>
			/// The command code.
			/// </summary>
			[JsonProperty("command")]
			public string Command { get; set; }

			/// <summary>
			/// An optional parameter with the command.
			/// </summary>
			[JsonProperty("parameter")]
			public string Parameter { get; set; }

			/// <summary>
			/// The date time ticks of the time the command was sent.
			/// </summary>
			[JsonProperty("time_sent_ticks")]
			public long TimeSentTicks { get; set; }

			/// <summary>
			/// The signature of the message.
			/// </summary>
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}
	}
}

using System;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Represents a system command request message
	/// </summary>
    public class SystemCommandRequest
    {
		/// <summary>
		/// Flag indicating success.
		/// </summary>
		[JsonProperty("ok")]
		public bool ResponseSuccess { get; set; }

		/// <summary>
		/// Message type.
		/// </summary>
		[JsonProperty("m_type")]
		public string MessageType { get; set; }

		/// <summary>
		/// Key used to encrypt the payload.
		/// </summary>
		[JsonProperty("payload_enc_key")]
		public string PayloadEncKey { get; set; }

		/// <summary>
		/// The encrypted message content, including a signature.
		/// </summary>
		[JsonProperty("payload")]
		public string Payload { get; set; }

		/// <summary>
		/// The version of the message.
		/// </summary>
		[JsonProperty("version")]
		public string Version { get; set; }
	}
}

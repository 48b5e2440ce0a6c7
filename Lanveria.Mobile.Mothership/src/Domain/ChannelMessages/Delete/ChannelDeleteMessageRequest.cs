/*
 * Wire format of a channel message that deletes an earlier message, with the earlier message's id,
 * channel, sender, send time and a signature in the payload. Sign stores an RSA signature over the
 * mapped message type joined by an underscore to the original message id, and SignatureReceived
 * reads it back from the payload.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Delete
{
	public class ChannelDeleteMessageRequest : UserResponseMessageBase, RequestMessage
	{
		[JsonProperty("payload_enc_key")]
		public string PayloadEncryptionKey { get; set; }
		[JsonProperty("payload")]
		public ChannelMessageDeletedContent Content { get; set; }

		public class ChannelMessageDeletedContent
		{
			[JsonProperty("cid")]
			public string ChannelId { get; set; }
			[JsonProperty("omid")]
			public string OriginalMessageId { get; set; }
			[JsonProperty("suid")]
			public string SenderUserId { get; set; }
			[JsonProperty("ts")]
			public DateTime TimeSent { get; set; }
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}

		[JsonIgnore]
		public string SignatureReceived => Content.Signature;

		[JsonIgnore]
		public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelDeleteMessageRequest)]}_{Content.OriginalMessageId}";

		/// <summary>
		/// Content must be set first, because the signature is written into it.
		/// </summary>
		public void Sign(string privateKey)
		{
			Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
		}
		[JsonIgnore]
		public string UserId => Content.SenderUserId;
	}
}

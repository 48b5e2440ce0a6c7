/*
 * Wire format of a contact-sharing channel message, serialized with Newtonsoft.Json under short
 * property keys. The outer request holds the encrypted payload key and a payload with channel,
 * message id, sender, send time, signature and the contact card. The card types mark every field
 * to be ignored when null, so absent details are omitted from the JSON rather than sent as nulls.
 * Signing stores an RSA signature inside the payload. SignatureReceived later reads it back, and
 * the signed digest is rebuilt from the message type and the message id.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
	public class ChannelContactSharingMessageRequest : UserResponseMessageBase, RequestMessage
	{
		/// <summary>
		/// Holds the per-message AES key, already encrypted with the channel key by the sender.
		/// </summary>
		[JsonProperty("payload_enc_key")]
		public string PayloadEncryptionKey { get; set; }
		[JsonProperty("payload")]
		public ChannelContactSharingMessageContent Content { get; set; }

		/// <summary>
		/// Payload that carries the contact card and, after Sign, the signature.
		/// </summary>
		public class ChannelContactSharingMessageContent
		{
			[JsonProperty("cid")]
			public string ChannelId { get; set; }
			[JsonProperty("mid")]
			public string MessageId { get; set; }
			[JsonProperty("m")]
			public ChannelContactSharingMessageContentContent Content { get; set; }
			[JsonProperty("suid")]
			public string SenderUserId { get; set; }
			[JsonProperty("ts")]
			public DateTime TimeSent { get; set; }
			/// <summary>
			/// Empty until Sign runs; on incoming messages it holds the sender's signature.
			/// </summary>
			[JsonProperty("signature")]
			public string Signature { get; set; }
		}

		/// <summary>
		/// The contact card itself; each field is left out of the JSON when null.
		/// </summary>
		public class ChannelContactSharingMessageContentContent
		{
			[JsonProperty("mn", NullValueHandling = NullValueHandling.Ignore)]
			public string MiddleName { get; set; }
			[JsonProperty("pre", NullValueHandling = NullValueHandling.Ignore)]
			public string Prefix { get; set; }
			[JsonProperty("suf", NullValueHandling = NullValueHandling.Ignore)]
			public string Suffix { get; set; }
			[JsonProperty("nn", NullValueHandling = NullValueHandling.Ignore)]
			public string NickName { get; set; }
			[JsonProperty("fn", NullValueHandling = NullValueHandling.Ignore)]
			public string FirstName { get; set; }
			[JsonProperty("ln", NullValueHandling = NullValueHandling.Ignore)]
			public string LastName { get; set; }
			/// <summary>
			/// Nullable so that a missing date is omitted rather than serialized as DateTime's
			/// default value.
			/// </summary>
			[JsonProperty("bd", NullValueHandling = NullValueHandling.Ignore)]
			public DateTime? BirthDay { get; set; }
			[JsonProperty("ad", NullValueHandling = NullValueHandling.Ignore)]
			public DateTime? Anniversary { get; set; }
			/// <summary>
			/// Each list is left out entirely when null; an empty list is still serialized.
			/// </summary>
			[JsonProperty("adr", NullValueHandling = NullValueHandling.Ignore)]
			public List<ChannelContactSharingMessageContentContentAdr> Addresses { get; set; }
			[JsonProperty("tel", NullValueHandling = NullValueHandling.Ignore)]
			public List<ChannelContactSharingMessageContentContentTel> Telephones { get; set; }
			[JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
			public List<ChannelContactSharingMessageContentContentEmail> Emails { get; set; }
			[JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
			public string URL { get; set; }
			[JsonProperty("tit", NullValueHandling = NullValueHandling.Ignore)]
			public string Title { get; set; }
			[JsonProperty("role", NullValueHandling = NullValueHandling.Ignore)]
			public string Role { get; set; }
			[JsonProperty("logo", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentPhoto Logo { get; set; }
			[JsonProperty("photo", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentPhoto Photo { get; set; }
			[JsonProperty("note", NullValueHandling = NullValueHandling.Ignore)]
			public string Note { get; set; }
			[JsonProperty("ver", NullValueHandling = NullValueHandling.Ignore)]
			public string Version { get; set; }
			[JsonProperty("org", NullValueHandling = NullValueHandling.Ignore)]
			public string Organization { get; set; }
			[JsonProperty("orgu", NullValueHandling = NullValueHandling.Ignore)]
			public string OrganizationalUnit { get; set; }
			[JsonProperty("soc", NullValueHandling = NullValueHandling.Ignore)]
			public List<ChannelContactSharingMessageContentContentSocial> Socials { get; set; }

			/// <summary>
			/// Derived for display and never serialized.
			/// </summary>
			[JsonIgnore]
			public string Fullname
			{
				get
				{
					// Example: first "Ana", middle null, last "Ruiz" gives "Ana Ruiz"; when all
					// three are null or empty the result is an empty string.
					var fullNameParts = new List<string>();
					if (!string.IsNullOrEmpty(FirstName))
						fullNameParts.Add(FirstName);
					if (!string.IsNullOrEmpty(MiddleName))
						fullNameParts.Add(MiddleName);
					if (!string.IsNullOrEmpty(LastName))
						fullNameParts.Add(LastName);

					return string.Join(" ", fullNameParts);
				}
			}
		}

		public class ChannelContactSharingMessageContentContentPhoto
		{
			[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentImageType Type { get; set; }
			[JsonProperty("img", NullValueHandling = NullValueHandling.Ignore)]
			public string ImageData { get; set; }
		}

		public class ChannelContactSharingMessageContentContentAdr
		{
			[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentAddressType Type { get; set; }
			[JsonProperty("PoBox", NullValueHandling = NullValueHandling.Ignore)]
			public string PoBox { get; set; }
			[JsonProperty("street", NullValueHandling = NullValueHandling.Ignore)]
			public string Street { get; set; }
			[JsonProperty("loc", NullValueHandling = NullValueHandling.Ignore)]
			public string Locality { get; set; }
			[JsonProperty("reg", NullValueHandling = NullValueHandling.Ignore)]
			public string Region { get; set; }
			[JsonProperty("pcode", NullValueHandling = NullValueHandling.Ignore)]
			public string PostalCode { get; set; }
			[JsonProperty("ctry", NullValueHandling = NullValueHandling.Ignore)]
			public string Country { get; set; }
			/// <summary>
			/// Nullable, so that entries without a preference leave the key out.
			/// </summary>
			[JsonProperty("pref", NullValueHandling = NullValueHandling.Ignore)]
			public int? Preference { get; set; }
		}

		public class ChannelContactSharingMessageContentContentTel
		{
			[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentTelephoneType Type { get; set; }
			[JsonProperty("num", NullValueHandling = NullValueHandling.Ignore)]
			public string Number { get; set; }
			[JsonProperty("pref", NullValueHandling = NullValueHandling.Ignore)]
			public int? Preference { get; set; }
		}

		public class ChannelContactSharingMessageContentContentEmail
		{
			[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentEmailType Type { get; set; }
			[JsonProperty("email", NullValueHandling = NullValueHandling.Ignore)]
			public string EmailAddress { get; set; }
			[JsonProperty("pref", NullValueHandling = NullValueHandling.Ignore)]
			public int? Preference { get; set; }
			[JsonProperty("disp", NullValueHandling = NullValueHandling.Ignore)]
			public string DisplayName { get; set; }
		}

		public class ChannelContactSharingMessageContentContentSocial
		{
			[JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
			public ChannelContactSharingMessageContentContentImType Type { get; set; }
			[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
			public string Name { get; set; }
			[JsonProperty("tname", NullValueHandling = NullValueHandling.Ignore)]
			public string ImTypeName { get; set; }
		}

		/// <summary>
		/// Reads the signature from the payload, so Content must not be null.
		/// </summary>
		[JsonIgnore]
		public string SignatureReceived => Content.Signature;

		/// <summary>
		/// Example: a message id of "m1" gives "&lt;mapped type&gt;_m1"; the contact details
		/// themselves are not part of the digest.
		/// </summary>
		[JsonIgnore]
		public string SignatureDigest => $"{LanveriaMessageTypeMapping.Mapping[typeof(ChannelContactSharingMessageRequest)]}_{Content.MessageId}";

		/// <summary>
		/// Requires Content to be set, because the signature is written into it.
		/// </summary>
		public void Sign(string privateKey)
		{
			Content.Signature = LanveriaRsaEncryption.SignUsingPrivateKey(privateKey, SignatureDigest);
		}
		[JsonIgnore]
		public string UserId => Content.SenderUserId;
	}

	class ChannelContactSharingMessageResponseMessage
	{
	}
}

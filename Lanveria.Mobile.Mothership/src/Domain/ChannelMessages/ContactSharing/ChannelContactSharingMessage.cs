/*
 * Domain model of a shared contact card in a channel, rebuilt either from stored strings or from a
 * decoded contact object. Outgoing sends wrap the card in a signed
 * ChannelContactSharingMessageRequest. They encrypt it under a fresh AES key that is itself
 * encrypted with the channel key, and queue it on ChannelPublisherService under the message id.
 * Acknowledgements and read notifications are signed, unencrypted and queued at low priority.
 * State only moves forward, so calls such as Deliver, Read, Fail and SendSucceed can arrive in any
 * order without moving a later state back to an earlier one.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing
{
	public class ChannelContactSharingMessage : ChannelMessage
	{
		/// <summary>
		/// Starts at the enum's default value; every change goes through the State setter.
		/// </summary>
		private ChannelMessageState _state;

		public string Id { get; }
		public ChannelMessageState State
		{
			get => _state;
			// Ignores any value that does not compare greater than the current one, so the
			// declaration order of ChannelMessageState decides which transitions take effect.
			private set
			{
				if (_state < value)
					_state = value;
			}
		}

		public string ChannelId { get; }
		public string ServerChannelId { get; private set; }
		public string SenderUserId { get; }
		public ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent Content { get; set; }
		public DateTime TimeSent { get; }
		public DateTime TimeReceived { get; }
		public bool IsDeleted { get; private set; }

		/// <summary>
		/// Builds the model from persisted strings: content as JSON, state as an enum name.
		/// </summary>
		public ChannelContactSharingMessage(string id, string channelId, string serverChannelId, string senderUserId,
			string content, DateTime timeSent, DateTime timeReceived, string state, bool isDeleted)
		{
			Id = id;
			ChannelId = channelId;
			ServerChannelId = serverChannelId;
			SenderUserId = senderUserId;

			// A null or empty content string leaves Content null.
			if (!string.IsNullOrEmpty(content))
				Content = JsonConvert.DeserializeObject<ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent>(content);

			// An Unspecified time is re-tagged as Local without shifting its ticks; a UTC or Local
			// time is converted to local time.
			if (timeReceived.Kind == DateTimeKind.Unspecified)
				TimeReceived = new DateTime(timeReceived.Ticks, DateTimeKind.Local);
			else
				TimeReceived = timeReceived.ToLocalTime();
			if (timeSent.Kind == DateTimeKind.Unspecified)
				TimeSent = new DateTime(timeSent.Ticks, DateTimeKind.Local);
			else
				TimeSent = timeSent.ToLocalTime();

			// Enum.Parse throws when the stored name does not match a ChannelMessageState member.
			State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
			IsDeleted = isDeleted;
		}

		/// <summary>
		/// Builds the model from an already decoded contact object; IsDeleted stays false.
		/// </summary>
		public ChannelContactSharingMessage(string id, string channelId, string serverChannelId, string senderUserId,
			ChannelContactSharingMessageRequest.ChannelContactSharingMessageContentContent content, DateTime timeSent, DateTime timeReceived, string state)
		{
			Id = id;
			ChannelId = channelId;
			ServerChannelId = serverChannelId;
			SenderUserId = senderUserId;
			Content = content;
			// Unlike the other constructor, ToLocalTime here treats an Unspecified time as UTC and
			// shifts it.
			TimeReceived = timeReceived.ToLocalTime();
			TimeSent = timeSent.ToLocalTime();
			State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
		}

		/// <summary>
		/// Sets ServerChannelId before sending, because Send uses it both inside the payload and as
		/// the queue target.
		/// </summary>
		public void SendUnsent(ChannelPublisherService channelPublisherService,
			string serverChannelId, string encryptionKey, string signaturePrivateKey)
		{
			ServerChannelId = serverChannelId;
			Send(channelPublisherService, encryptionKey, signaturePrivateKey);
		}

		public void Send(ChannelPublisherService channelPublisherService, string encryptionKey, string signaturePrivateKey)
		{
			try
			{
				// Each send gets a new AES key. Only its encrypted form travels in
				// PayloadEncryptionKey, and the payload itself is encoded with it.
				var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();
				var sendChannelMessage = new ChannelContactSharingMessageRequest
				{
					MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelContactSharingMessageRequest)],
					SenderId = SenderUserId,
					IsEncrypted = true,
					Version = MessageVersion.VersionForSending,
					Content = new ChannelContactSharingMessageRequest.ChannelContactSharingMessageContent
					{
						ChannelId = ServerChannelId,
						Content = Content,
						MessageId = Id,
						SenderUserId = SenderUserId,
						TimeSent = TimeSent
					},
					PayloadEncryptionKey = LanveriaEncryption.Encrypt(symmetricKey, encryptionKey)
				};

				// Signing must come before encoding, because the signature is stored inside
				// Content and has to be part of the encoded payload.
				sendChannelMessage.Sign(signaturePrivateKey);
                channelPublisherService.QueueMessageForSending(ServerChannelId, sendChannelMessage.EncodeMessageWithEncryption(EncryptionKey.FromSymmetricKey(symmetricKey, sendChannelMessage.Version).Serialize()), Id, OutgoingMessagePriority.High);

				// Reached only after queuing succeeds; any exception is logged and swallowed,
				// which leaves State unchanged.
				State = ChannelMessageState.Pending;
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e);
			}
		}

		public void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
		{
			// Addressed to acknowledgementChannelId, while the content still names the message's
			// own ServerChannelId; TimeReceived is the local clock at the moment of acknowledging.
			var acknowledgementMessage = new ChannelMessageAcknowledgementRequest
			{
				MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageAcknowledgementRequest)],
				SenderId = userId,
				IsEncrypted = false,
				Content = new ChannelMessageAcknowledgementRequest.ChannelMessageAcknowledgementContent
				{
					ChannelId = ServerChannelId,
					MessageId = Id,
					UserId = userId,
					TimeReceived = DateTime.Now
				}
			};
			acknowledgementMessage.Sign(signaturePrivateKey);
            // Unlike Send, this has no try/catch, so signing or queuing errors reach the caller.
            channelPublisherService.QueueMessageForSending(acknowledgementChannelId, acknowledgementMessage.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.Low);
		}

		public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
		{
			// Same shape as the acknowledgement but without a received time; it is also
			// unencrypted and queued at low priority under a fresh ShortGuid.
			var messageReadNotification = new ChannelMessageReadRequest
			{
				MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageReadRequest)],
				SenderId = userId,
				IsEncrypted = false,
				Content = new ChannelMessageReadRequest.ChannelMessageReadContent
				{
					ChannelId = ServerChannelId,
					MessageId = Id,
					UserId = userId
				}
			};
			messageReadNotification.Sign(signaturePrivateKey);
            channelPublisherService.QueueMessageForSending(acknowledgementChannelId, messageReadNotification.EncodeMessage(), ShortGuid.NewGuid(), OutgoingMessagePriority.Low);
		}

		// STATE
		public void Deliver()
		{
			// Each of these transitions passes through the forward-only setter.
			State = ChannelMessageState.Delivered;
		}

		public void Read()
		{
			State = ChannelMessageState.Read;
		}

		public void Fail()
		{
			State = ChannelMessageState.Failed;
		}

		public void SendSucceed()
		{
			State = ChannelMessageState.Sent;
		}

		public void MarkDeleted()
		{
			// Only sets the flag; State is left as it is.
			IsDeleted = true;
		}
	}
}

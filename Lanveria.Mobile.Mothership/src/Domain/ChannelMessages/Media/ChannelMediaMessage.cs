/*
 * Models one media message in a channel: ids, sender, file name, caption, SharedMediaId, local
 * timestamps and a delivery state. Send builds an encrypted, signed media request from a
 * SharedMedia and queues it on the server channel. SendAcknowledgement and SendReadNotification
 * queue unencrypted signed receipts on a separate channel. Each of the three send methods logs and
 * swallows exceptions, so a failure raises nothing to the caller. State changes pass through a
 * forward-only setter; ResendFailed is the one method that writes the backing field directly.
 */
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public class ChannelMediaMessage : ChannelMessage
    {
        /// <summary>
        /// Backing value for State. It holds the enum's default value until the constructor assigns
        /// one.
        /// </summary>
        private ChannelMessageState _state;

        public ChannelMediaMessage(string id, string channelId, string serverChannelId, string senderUserId,
            DateTime timeSent, DateTime timeReceived,
            ChannelMessageState state, string filename, string caption, int sharedMediaId, bool isDeleted = false)
        {
            Id = id;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            // A time with Kind Unspecified keeps its clock reading and is relabelled Local. Utc
            // and Local values are converted with ToLocalTime.
            TimeReceived = timeReceived.Kind == DateTimeKind.Unspecified
                ? new DateTime(timeReceived.Ticks, DateTimeKind.Local)
                : timeReceived.ToLocalTime();
            TimeSent = timeSent.Kind == DateTimeKind.Unspecified ? new DateTime(timeSent.Ticks, DateTimeKind.Local) :
                    timeSent.ToLocalTime();

            SharedMediaId = sharedMediaId;
            // Goes through the guarded setter, starting from the enum's default value, so any
            // state ranked above that default is accepted.
            State = state;
            Filename = filename;
            Caption = caption;
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// Overload for rebuilding from a stored row: it parses the state name, which throws
        /// ArgumentException for unknown names, then delegates. Here isDeleted must be passed,
        /// while the enum overload defaults it to false.
        /// </summary>
        public ChannelMediaMessage(
            string id, string channelId, string serverChannelId, string senderUserId,
            DateTime timeSent,
            DateTime timeReceived,
            string filename,
            string caption, string state, int sharedMediaId, bool isDeleted) :
            this(id, channelId, serverChannelId, senderUserId,
                timeSent, timeReceived,
                (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state),
                filename, caption, sharedMediaId, isDeleted)
        {
        }

        public string Id { get; }

        public ChannelMessageState State
        {
            get => _state;
            private set
            {
                // Forward-only guard: a value that does not rank above the current state in
                // ChannelMessageState order is ignored without error.
                if (_state < value)
                {
                    _state = value;
                }
            }
        }

        public string ChannelId { get; }
        public string ServerChannelId { get; }
        public string SenderUserId { get; }
        public int SharedMediaId { get; }

        public string Filename { get; set; }
        public string Caption { get; set; }

        public DateTime TimeSent { get; }
        public DateTime TimeReceived { get; }

        public bool IsDeleted { get; private set; }

        public void Send(ChannelPublisherService channelPublisherService, string encryptionKey,
            string signaturePrivateKey, SharedMedia media)
        {
            try
            {
                // Each send generates a new AES key. PayloadEncryptionKey carries the result of
                // LanveriaEncryption.Encrypt applied to this key and the caller's encryptionKey.
                var messageEncryptionKey = LanveriaSymmetricEncryption.GenerateAesKey();
                var message = new ChannelMediaMessageRequest
                {
                    MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMediaMessageRequest)],
                    SenderId = SenderUserId,
                    IsEncrypted = true,
                    Version = MessageVersion.VersionForSending,
                    Content = new ChannelMediaMessageRequest.ChannelMediaMessageContent
                    {
                        ChannelId = ServerChannelId,
                        ContentUrl = media.ContentUrl,
                        ThumbUrl = media.ThumbUrl,
                        MimeType = media.MimeType,
                        Caption = Caption,
                        Filename = Filename,
                        MessageId = Id,
                        SenderUserId = SenderUserId,
                        TimeSent = TimeSent,
                        ImageEncryptionKey = media.EncryptionKey
                    },
                    PayloadEncryptionKey = LanveriaEncryption.Encrypt(messageEncryptionKey, encryptionKey),
                };
                message.Sign(signaturePrivateKey);

                // Queued on ServerChannelId with the message Id as the queue id, whereas receipts
                // get a new ShortGuid. The payload is encrypted with the serialized form of the
                // new key for the message's Version.
                channelPublisherService.QueueMessageForSending(
                    ServerChannelId,
                    message.EncodeMessageWithEncryption(
                        EncryptionKey.FromSymmetricKey(messageEncryptionKey, message.Version).Serialize()),
                    Id,
                    OutgoingMessagePriority.High);

                // Pending is set only after queueing returns without throwing. It still takes
                // effect only if it ranks above the current state.
                State = ChannelMessageState.Pending;
            }
            catch (Exception ex)
            {
                // The exception is logged with its message and swallowed. The caller sees nothing
                // and the state stays as it was.
                LogManager.Error(ex.Message, ex);
            }
        }

        public void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId,
            string acknowledgementChannelId, string signaturePrivateKey)
        {
            try
            {
                var message = new ChannelMessageAcknowledgementRequest
                {
                    MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageAcknowledgementRequest)],
                    SenderId = userId,
                    IsEncrypted = false,
                    Content = new ChannelMessageAcknowledgementRequest.ChannelMessageAcknowledgementContent
                    {
                        ChannelId = ServerChannelId,
                        MessageId = Id,
                        UserId = userId,
                        TimeReceived = DateTime.Now,
                    },
                };
                message.Sign(signaturePrivateKey);

                // Goes to the caller's acknowledgement channel at low priority, unlike the media
                // message itself, which is queued at high priority.
                channelPublisherService.QueueMessageForSending(
                    acknowledgementChannelId,
                    message.EncodeMessage(),
                    ShortGuid.NewGuid(),
                    OutgoingMessagePriority.Low);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId,
            string acknowledgementChannelId, string signaturePrivateKey)
        {
            try
            {
                var message = new ChannelMessageReadRequest()
                {
                    MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelMessageReadRequest)],
                    SenderId = userId,
                    IsEncrypted = false,
                    Content = new ChannelMessageReadRequest.ChannelMessageReadContent
                    {
                        ChannelId = ServerChannelId,
                        MessageId = Id,
                        UserId = userId,
                    },
                };

                message.Sign(signaturePrivateKey);

                channelPublisherService.QueueMessageForSending(
                    acknowledgementChannelId,
                    message.EncodeMessage(),
                    ShortGuid.NewGuid(),
                    OutgoingMessagePriority.Low);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Deliver, Fail, SendSucceed, NotSent and Read each take effect only when their target
        /// ranks above the current state.
        /// </summary>
        public void Deliver()
        {
            State = ChannelMessageState.Delivered;
        }

        public void Fail()
        {
            State = ChannelMessageState.Failed;
        }

        public void SendSucceed()
        {
            State = ChannelMessageState.Sent;
        }

        /// <summary>
        /// To put a Failed message back to Unsent whatever the enum order, use ResendFailed instead
        /// of this method.
        /// </summary>
        public void NotSent()
        {
            State = ChannelMessageState.Unsent;
        }

        public void Read()
        {
            State = ChannelMessageState.Read;
        }

        public void ResendFailed()
        {
            // Writes _state directly and bypasses the guard, so it can move to a lower-ranked
            // value. From any state other than Failed it does nothing.
            if (_state == ChannelMessageState.Failed)
            {
                _state = ChannelMessageState.Unsent;
            }
        }

        /// <summary>
        /// Deletion only sets a flag. State, file name and caption stay as they were.
        /// </summary>
        public void MarkDeleted()
        {
            IsDeleted = true;
        }
    }
}

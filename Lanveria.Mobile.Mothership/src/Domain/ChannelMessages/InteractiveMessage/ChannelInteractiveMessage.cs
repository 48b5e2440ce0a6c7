/*
 * Models one interactive channel message on the device. Its state only moves forward, and it can
 * queue signed receipts about itself. The constructors convert both timestamps to local time and
 * parse the stored state name, so rows kept as text can be rebuilt into this object.
 * SendAcknowledgement and SendReadNotification each build an unencrypted request that names
 * ServerChannelId and Id, sign it with the caller's private key, encode it and pass it to
 * ChannelPublisherService at low priority. Deliver, Read, Fail and SendSucceed all go through the
 * same guarded setter, so what they do depends on the current state.
 */
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    public class ChannelInteractiveMessage : ChannelMessage
    {
        /// <summary>
        /// Backing value for State. It holds the enum's default value until a constructor assigns
        /// the parsed one.
        /// </summary>
        private ChannelMessageState _state;
        public string Id { get; }
        public ChannelMessageState State
        {
            get => _state;
            private set
            {
                // Forward-only guard: a value that does not rank above the current one in
                // ChannelMessageState order is dropped without error. For example, a late Deliver
                // after Read leaves Read in place when Read ranks higher.
                if (_state < value)
                {
                    _state = value;
                }
            }
        }
        public string ChannelId { get; }
        public string ServerChannelId { get; private set; }
        public string SenderUserId { get; }

        public string Content { get; set; }
        public DateTime TimeSent { get; }
        public DateTime TimeReceived { get; }
        public bool IsDeleted { get; private set; }

        public ChannelInteractiveMessage(string id, string channelId, string serverChannelId, string senderUserId, string content,
            DateTime timeSent, DateTime timeReceived, string state, bool isDeleted)
        {
            Id = id;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            Content = content;
            // A time with Kind Unspecified keeps its ticks and is relabelled Local rather than
            // converted. Utc and Local values go through ToLocalTime. For example, an Unspecified
            // 10:00 stays 10:00 local, while a Utc 10:00 shifts by the device's offset.
            TimeReceived = timeReceived.Kind == DateTimeKind.Unspecified ? new DateTime(timeReceived.Ticks, DateTimeKind.Local) : timeReceived.ToLocalTime();
            TimeSent = timeSent.Kind == DateTimeKind.Unspecified ? new DateTime(timeSent.Ticks, DateTimeKind.Local) : timeSent.ToLocalTime();
            // Enum.Parse throws ArgumentException for a name that is not in ChannelMessageState,
            // so a bad stored state string makes construction fail.
            State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
            IsDeleted = isDeleted;
        }

        /// <summary>
        /// Unlike the constructor above, this one applies ToLocalTime whatever the Kind, and
        /// ToLocalTime treats Unspecified values as UTC. IsDeleted keeps its default of false.
        /// </summary>
        public ChannelInteractiveMessage(string id, string channelId, string serverChannelId, string senderUserId, string content,
            DateTime timeSent, DateTime timeReceived, string state)
        {
            Id = id;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            Content = content;
            TimeReceived = timeReceived.ToLocalTime();
            TimeSent = timeSent.ToLocalTime();
            State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
        }

        public void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId,
            string acknowledgementChannelId, string signaturePrivateKey)
        {
            // TimeReceived in the receipt is the moment the acknowledgement is built, not this
            // message's stored TimeReceived.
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
            // Sign runs before EncodeMessage, so the encoded output is taken after the signature
            // has been applied.
            message.Sign(signaturePrivateKey);

            // Queued on the caller's acknowledgement channel rather than on ServerChannelId, under
            // a new ShortGuid as its queue id.
            channelPublisherService.QueueMessageForSending(
                acknowledgementChannelId,
                message.EncodeMessage(),
                ShortGuid.NewGuid(),
                OutgoingMessagePriority.Low);
        }

        public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId,
            string acknowledgementChannelId, string signaturePrivateKey)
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

            // Same sign-then-encode order as in SendAcknowledgement. Unlike the acknowledgement,
            // this receipt carries no timestamp.
            message.Sign(signaturePrivateKey);

            channelPublisherService.QueueMessageForSending(
                acknowledgementChannelId,
                message.EncodeMessage(),
                ShortGuid.NewGuid(),
                OutgoingMessagePriority.Low);
        }

        /// <summary>
        /// Deliver, Read, Fail and SendSucceed each take effect only when their target ranks above
        /// the current state. Otherwise they do nothing and raise no error.
        /// </summary>
        public void Deliver()
        {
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

        /// <summary>
        /// Deletion only sets a flag. State and content stay as they were.
        /// </summary>
        public void MarkDeleted()
        {
            IsDeleted = true;
        }
    }
}

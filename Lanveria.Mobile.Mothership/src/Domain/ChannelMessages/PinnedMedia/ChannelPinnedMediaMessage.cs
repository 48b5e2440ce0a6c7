/*
 * Models an outgoing pinned-media message in a channel and sends it. Send first registers the pin
 * with the server over HTTP. Only when that call succeeds does it queue a signed, encrypted
 * channel message through the publisher service and mark itself Sent. The constructor normalizes
 * both timestamps to local kind and parses the state string. State is the only mutable member, and
 * only Send and Fail change it.
 */
using System;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaMessage : ChannelMessage
    {

        /// <summary>
        /// Parameter order differs from ChannelPinnedMediaMessageRecord's constructor: here
        /// sharedImageId comes before the two timestamps, there sharedMediaId comes after them, so
        /// map the two by name.
        /// </summary>
        public ChannelPinnedMediaMessage(string id, string channelId, string serverChannelId, string senderUserId, int sharedImageId, DateTime timeSent, DateTime timeReceived, string pinTitle, string state)
        {
            Id = id;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            SharedImageId = sharedImageId;
            // Unspecified values keep their ticks and are relabelled Local with no shift, while
            // Utc values are converted. Example: Utc 10:00 on a UTC+2 device becomes 12:00 Local,
            // but an Unspecified 10:00 stays 10:00 Local. Local values pass through ToLocalTime
            // unchanged.
            TimeReceived = timeReceived.Kind == DateTimeKind.Unspecified
                ? new DateTime(timeReceived.Ticks, DateTimeKind.Local)
                : timeReceived.ToLocalTime();
            TimeSent = timeSent.Kind == DateTimeKind.Unspecified
                ? new DateTime(timeSent.Ticks, DateTimeKind.Local)
                : timeSent.ToLocalTime();
            // Enum.Parse is case-sensitive and throws on null or on a name that is not a
            // ChannelMessageState member, so a bad state string fails construction.
            State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
            PinTitle = pinTitle;
        }

        public string Id { get; }
        public string ChannelId { get; }
        public string ServerChannelId { get; }
        public string SenderUserId { get; }
        public int SharedImageId { get; }
        public DateTime TimeSent { get; }
        public string PinTitle { get; }
        public DateTime TimeReceived { get; }
        public ChannelMessageState State { get; private set; }

        /// <summary>
        /// Returns true only when the pin POST succeeded and the channel message was queued. A
        /// non-success status returns false and leaves State unchanged. Any exception is logged and
        /// also returns false.
        /// </summary>
        public async Task<bool> Send(ApiClient apiClient, string pinEndpoint, string apiToken, ChannelPublisherService channelPublisherService, string networkId, string encryptionKey, string signaturePrivateKey, SharedMedia media)
        {
            try
            {
                // A fresh AES key per call encrypts this message's payload; recipients get it only
                // in encrypted form, in PayloadEncryptionKey.
                var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();

                var message = new ChannelPinnedMediaMessageRequest
                    {
                        MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelPinnedMediaMessageRequest)],
                        SenderId = SenderUserId,
                        IsEncrypted = true,
                        Version = MessageVersion.VersionForSending,
                        Content = new ChannelPinnedMediaMessageRequest.ChannelPinnedMediaMessageContent
                            {
                                ChannelId = ServerChannelId,
                                MessageId = Id,
                                SenderUserId = SenderUserId,
                                TimeSent = TimeSent,
                                ContentUrl = media.ContentUrl,
                                ThumbUrl = media.ThumbUrl,
                                PinTitle = PinTitle,
                                ImageEncryptionKey = media.EncryptionKey,
                                ImageEncryptionKeyVersion = media.EncryptionKeyVersion,
                                MimeType = media.MimeType
                            },
                        PayloadEncryptionKey = LanveriaEncryption.Encrypt(symmetricKey, encryptionKey)
                    };
                // Signing must come after Content is built, because the digest reads
                // Content.MessageId and the signature is written back into Content before
                // encoding.
                message.Sign(signaturePrivateKey);

                // The server's copy of the pin carries the media key encrypted under
                // encryptionKey, not the per-message AES key, and uses this message's Id as
                // pin_id.
                var requestMessage = new PinMediaRequestMessage
                    {
                        ServerChannelId = ServerChannelId,
                        MimeType = media.MimeType,
                        ContentUrl = media.ContentUrl,
                        MessageId = Id,
                        ThumbUrl = media.ThumbUrl,
                        Title = PinTitle,
                        ContentEncryptionKey = LanveriaEncryption.Encrypt(media.EncryptionKey, encryptionKey),
                        ContentEncryptionKeyVersion = MessageVersion.VersionForSending
                    };
                var serializedRequestMessage = requestMessage.EncodeMessage();


                var result = await apiClient.PostAsyncWithRetry(new Uri(pinEndpoint), serializedRequestMessage, 3, 1000, true, apiToken);

                // The channel message is queued only after the server accepts the pin, so a failed
                // POST never reaches the channel.
                if (result.IsSuccessStatusCode)
                {
                    // Encrypts the payload with the same symmetric key whose encrypted form is
                    // already in PayloadEncryptionKey, tagged with the message version.
                    var msg = message.EncodeMessageWithEncryption(EncryptionKey.FromSymmetricKey(symmetricKey, message.Version).Serialize());
                    channelPublisherService.QueueMessageForSending(ServerChannelId,
                        msg,
                        Id,
                        OutgoingMessagePriority.High);
                    State = ChannelMessageState.Sent;
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
            }
            return false;
        }

        public void SendSucceed()
        {
            return;
        }

        public void Deliver()
        {
            return;
        }

        public void Fail()
        {
            // Of the status callbacks in this class, this is the only one that changes State.
            State = ChannelMessageState.Failed;
        }

        public void Read()
        {
            return;
        }

        public void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
        {
            return;
        }

        public void SendReadNotification(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey)
        {
            return;
        }

        public void MarkDeleted()
        {
            return;
        }
    }
}

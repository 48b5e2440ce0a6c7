/*
 * Models the message that removes a pinned media item from a channel and sends it. Send asks the
 * server to unpin by the original pin's id. Only when that succeeds does it queue a signed,
 * encrypted notice to channel members and mark itself Sent. Unlike the pin message, it carries no
 * media fields and stores both timestamps exactly as given, with no kind conversion.
 */
using System;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaRemovedMessage : ChannelMessage
    {
        /// <summary>
        /// originalPinnedMessageId is the second-to-last argument here but the second in
        /// ChannelPinnedMediaRemovedMessageRecord's constructor, so map the two by name. state must
        /// name a ChannelMessageState member, or Enum.Parse throws.
        /// </summary>
        public ChannelPinnedMediaRemovedMessage(string id, string channelId, string serverChannelId, string senderUserId,
            DateTime timeSent, DateTime timeReceived, string pinTitle, string originalPinnedMessageId, string state)
        {
            Id = id;
            ChannelId = channelId;
            ServerChannelId = serverChannelId;
            SenderUserId = senderUserId;
            TimeReceived = timeReceived;
            TimeSent = timeSent;
            PinTitle = pinTitle;
            OriginalPinnedMessageId = originalPinnedMessageId;
            State = (ChannelMessageState)Enum.Parse(typeof(ChannelMessageState), state);
        }
        public string Id { get; }
        public string ChannelId { get; }
        public string OriginalPinnedMessageId { get; }
        public string ServerChannelId { get; }
        public string SenderUserId { get; }
        public DateTime TimeSent { get; }
        /// <summary>
        /// PinTitle can be changed after construction, and Send reads it when building the payload,
        /// so a change made before Send alters what recipients get.
        /// </summary>
        public string PinTitle { get; set; }
        public DateTime TimeReceived { get; }
        public ChannelMessageState State { get; private set; }

        /// <summary>
        /// Returns true only if the unpin POST succeeded and the notice was queued. A non-success
        /// status returns false and leaves State unchanged. Exceptions are logged and also return
        /// false.
        /// </summary>
        public async Task<bool> Send(ApiClient apiClient, string unpinEndpoint, string apiToken, ChannelPublisherService channelPublisherService, string encryptionKey, string signaturePrivateKey)
        {
            try
            {
                // A new AES key per call encrypts the notice payload; the key itself travels
                // encrypted under encryptionKey.
                var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();


                var message = new ChannelPinnedMediaRemovedMessageRequest
                    {
                        MessageType = LanveriaMessageTypeMapping.Mapping[typeof(ChannelPinnedMediaRemovedMessageRequest)],
                        SenderId = SenderUserId,
                        IsEncrypted = true,
                        Version = MessageVersion.VersionForSending,
                        Content = new ChannelPinnedMediaRemovedMessageRequest.ChannelPinnedMediaRemovedMessageContent
                            {
                                ChannelId = ServerChannelId,
                                MessageId = Id,
                                SenderUserId = SenderUserId,
                                TimeSent = TimeSent,
                                PinTitle = PinTitle,
                                OriginalPinnedMessageId = OriginalPinnedMessageId
                            },
                        PayloadEncryptionKey = LanveriaEncryption.Encrypt(symmetricKey, encryptionKey)
                    };
                // Signed after Content is complete, since the digest uses Content.MessageId and
                // the signature is stored in Content before encoding.
                message.Sign(signaturePrivateKey);

                // The server request names the pin to remove by OriginalPinnedMessageId, while the
                // queued notice below is tracked under this message's own Id.
                var requestMessage = new UnpinMediaRequestMessage
                {
                    MessageId = OriginalPinnedMessageId,
                    ServerChannelId = ServerChannelId,
                };
                var serializedRequestMessage = requestMessage.EncodeMessage();

                var result = await apiClient.PostAsyncWithRetry(new Uri(unpinEndpoint), serializedRequestMessage, 3, 1000, true, apiToken);

                if (result.IsSuccessStatusCode)
                {
                    var msg = message.EncodeMessageWithEncryption(EncryptionKey.FromSymmetricKey(symmetricKey, message.Version).Serialize());
                    channelPublisherService.QueueMessageForSending(ServerChannelId, msg, Id, OutgoingMessagePriority.High);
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
            return;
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

/*
 * Turns the server's response to opening a private message channel into flat values that can be
 * stored. FromResponse reads ids and keys from the payload and the time token from the message
 * itself.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannelOpened
    {
        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string UserId1 { get; set; }

        public string UserId2 { get; set; }

        public string EncryptionKey { get; set; }

        public string AcknowledgementServerChannelId { get; set; }

        public long ServerCreationTimeToken { get; set; }

        /// <summary>
        /// The payload's ChannelId becomes ServerChannelId, and the two RSA keys are merged into
        /// one EncryptionKey that is stored as its serialized string. If Content is null, the first
        /// property read throws.
        /// </summary>
        public static PrivateMessageChannelOpened FromResponse(
            OpenPrivateMessageChannelResponseMessage decodedMessage)
        {
            return new PrivateMessageChannelOpened()
            {
                NetworkId = decodedMessage.Content.NetworkId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                UserId1 = decodedMessage.Content.UserId1,
                UserId2 = decodedMessage.Content.UserId2,
                EncryptionKey =
                    global::Lanveria.Mobile.Mothership.Infrastructure.Encryption.EncryptionKey.FromRsaKeys(
                        decodedMessage.Content.ChannelPrivateKey, decodedMessage.Content.ChannelPublicKey)
                        .Serialize(),
                AcknowledgementServerChannelId = decodedMessage.Content.AcknowledgementChannelId,
                ServerCreationTimeToken = decodedMessage.TimeToken
            };
        }
    }
}

/*
 * Turns the server's response to opening a public group channel into flat values: ids, group name,
 * topic, a serialized key and the server's time token.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class PublicGroupChannelOpened
    {
        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string GroupName { get; set; }

        public string Topic { get; set; }

        public string EncryptionKey { get; set; }

        public long ServerCreationTimeToken { get; set; }

        /// <summary>
        /// The payload's ChannelId becomes ServerChannelId, and the RSA key pair is merged into one
        /// serialized EncryptionKey. The time token is read from the message itself, and a null
        /// Content throws.
        /// </summary>
        public static PublicGroupChannelOpened FromResponse(OpenPublicGroupChannelResponseMessage decodedMessage)
        {
            return new PublicGroupChannelOpened()
            {
                NetworkId = decodedMessage.Content.NetworkId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                GroupName = decodedMessage.Content.GroupName,
                Topic = decodedMessage.Content.Topic,
                EncryptionKey =
                    global::Lanveria.Mobile.Mothership.Infrastructure.Encryption.EncryptionKey.FromRsaKeys(
                        decodedMessage.Content.ChannelPrivateKey, decodedMessage.Content.ChannelPublicKey)
                        .Serialize(),
                ServerCreationTimeToken = decodedMessage.TimeToken
            };
        }
    }
}

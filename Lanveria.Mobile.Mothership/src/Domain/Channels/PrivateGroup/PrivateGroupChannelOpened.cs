/*
 * Flattens the server's open-channel response into the values a local channel needs. Establish
 * takes the server channel id, acknowledgement and broadcast ids, key, creation token and mute
 * flag, and MessageCorrelationId carries the correlation id from the response.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannelOpened
    {
        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string GroupName { get; set; }

        public string Topic { get; set; }

        public bool IsMuted { get; set; }

        public string EncryptionKey { get; set; }

        public string EncryptionKeyVersion { get; set; }

        public string AcknowledgementServerChannelId { get; set; }

        public string BroadcastChannelId { get; set; }

        public string MessageCorrelationId { get; set; }

        public long ServerCreationTimeToken { get; set; }

        /// <summary>
        /// The content's ChannelId becomes ServerChannelId. The channel's RSA private and public
        /// keys are combined by EncryptionKey.FromRsaKeys and serialized to one string.
        /// ServerCreationTimeToken comes from the message's TimeToken, not from Content.
        /// </summary>
        public static PrivateGroupChannelOpened FromResponse(
            OpenPrivateGroupChannelResponseMessage decodedMessage)
        {
            return new PrivateGroupChannelOpened()
            {
                NetworkId = decodedMessage.Content.NetworkId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                GroupName = decodedMessage.Content.GroupName,
                Topic = decodedMessage.Content.Topic,
                IsMuted = decodedMessage.Content.IsMuted,
                EncryptionKey =
                    global::Lanveria.Mobile.Mothership.Infrastructure.Encryption.EncryptionKey.FromRsaKeys(
                        decodedMessage.Content.ChannelPrivateKey, decodedMessage.Content.ChannelPublicKey)
                        .Serialize(),
                EncryptionKeyVersion = decodedMessage.Content.ChannelEncryptionKeyVersion,
                AcknowledgementServerChannelId = decodedMessage.Content.AcknowledgementChannelId,
                BroadcastChannelId = decodedMessage.Content.BroadcastChannelId,
                MessageCorrelationId = decodedMessage.Content.MessageCorrelationId,
                ServerCreationTimeToken = decodedMessage.TimeToken
            };
        }
    }
}

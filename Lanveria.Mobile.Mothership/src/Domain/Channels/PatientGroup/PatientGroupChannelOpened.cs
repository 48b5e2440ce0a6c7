/*
 * Flattened, string-based form of a server reply that opened a patient group channel. FromResponse
 * copies the reply's payload fields across one by one and turns the RSA key pair into a single
 * serialized encryption key string. It takes the creation time token from the reply envelope
 * rather than from the payload. All properties stay publicly settable.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelOpened
    {
        public string NetworkId { get; set; }

        public string ServerChannelId { get; set; }

        public string PatientName { get; set; }

        public string PatientIdentifiers { get; set; }

        public string PatientDetails { get; set; }

        public string HL7Data { get; set; }

        public bool IsMuted { get; set; }

        public string EncryptionKey { get; set; }

        public string EncryptionKeyVersion { get; set; }

        public string AcknowledgementServerChannelId { get; set; }

        public string BroadcastChannelId { get; set; }

        public string MessageCorrelationId { get; set; }

        /// <summary>
        /// Filled from the reply's own TimeToken, while FirstMessageTimeToken comes from inside the
        /// payload.
        /// </summary>
        public long ServerCreationTimeToken { get; set; }

        public long FirstMessageTimeToken { get; set; }

        /// <summary>
        /// Reads decodedMessage.Content for every field, so a reply without a payload throws
        /// NullReferenceException; the payload's ChannelId lands in ServerChannelId.
        /// </summary>
        public static PatientGroupChannelOpened FromResponse(
            OpenPatientGroupChannelResponseMessage decodedMessage)
        {
            // The key pair is combined by EncryptionKey.FromRsaKeys and then serialized. The
            // global::-qualified name selects that type rather than this class's string property
            // of the same name.
            return new PatientGroupChannelOpened()
            {
                NetworkId = decodedMessage.Content.NetworkId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                PatientName = decodedMessage.Content.PatientName,
                PatientIdentifiers = decodedMessage.Content.PatientIdentifiers,
                PatientDetails = decodedMessage.Content.PatientDetails,
                HL7Data = decodedMessage.Content.HL7Data,
                IsMuted = decodedMessage.Content.IsMuted,
                EncryptionKey =
                    global::Lanveria.Mobile.Mothership.Infrastructure.Encryption.EncryptionKey.FromRsaKeys(
                        decodedMessage.Content.ChannelPrivateKey, decodedMessage.Content.ChannelPublicKey)
                        .Serialize(),
                EncryptionKeyVersion = decodedMessage.Content.ChannelEncryptionKeyVersion,
                AcknowledgementServerChannelId = decodedMessage.Content.AcknowledgementChannelId,
                BroadcastChannelId = decodedMessage.Content.BroadcastChannelId,
                MessageCorrelationId = decodedMessage.Content.MessageCorrelationId,
                ServerCreationTimeToken = decodedMessage.TimeToken,
                FirstMessageTimeToken = decodedMessage.Content.FirstMessageTimeToken
            };
        }
    }
}

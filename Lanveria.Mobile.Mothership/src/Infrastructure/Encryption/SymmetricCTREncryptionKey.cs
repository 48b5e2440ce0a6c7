/*
 * Symmetric key for the CTR path; its serialized form wraps the key text in the same SymmetricCTR
 * marker at both ends, as EncryptionKey.Read expects.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class SymmetricCTREncryptionKey : EncryptionKey, SymmetricEncryptionKey
    {
        public SymmetricCTREncryptionKey(string encryptionKey)
        {
            EncryptionKey = encryptionKey;
        }

        public string EncryptionKey { get; }

        public override string Serialize()
        {
            return "{---SymmetricCTR---}" + EncryptionKey + "{---SymmetricCTR---}";
        }
    }
}

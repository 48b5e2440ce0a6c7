/*
 * Declares key derivation from a passphrase, and re-creation of the key from the passphrase plus a
 * salt string.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface KeyDerivationProvider
    {
        SaltedCipherParameter DeriveSymmetricKey(string passphrase);

        SaltedCipherParameter RecreateDerivedSymmetricKey(string passphrase, string salt);
    }
}

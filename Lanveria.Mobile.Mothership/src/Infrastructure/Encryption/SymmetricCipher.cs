/*
 * Declares symmetric encryption and decryption, each taking input and key parameters.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface SymmetricCipher
    {
        CipherParameter Encrypt(CipherParameter input, CipherParameter cipherKey);
        CipherParameter Decrypt(CipherParameter input, CipherParameter cipherKey);
    }
}

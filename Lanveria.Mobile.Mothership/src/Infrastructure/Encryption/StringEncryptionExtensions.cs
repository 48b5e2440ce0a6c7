/*
 * Lets a string be decrypted with a key as an extension call, passing both straight to
 * LanveriaEncryption.Decrypt.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public static class StringEncryptionExtensions
    {
        public static string Decrypt(this string cipherText, string encryptionKey)
        {
            return LanveriaEncryption.Decrypt(cipherText, encryptionKey);
        }
    }
}

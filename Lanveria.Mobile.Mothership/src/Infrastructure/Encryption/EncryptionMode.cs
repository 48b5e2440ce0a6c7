/*
 * Cipher directions numbered 1 and 2; the default value 0 names neither.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public enum EncryptionMode
    {
        Encrypt = 1,
        Decrypt = 2
    }
}

using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// AES-CBC with PKCS7 padding and a random IV before the data. Android's cipher for this is the
    /// same algorithm as the core's DefaultCBCSymmetricCipher, so this hands on to it.
    /// </summary>
    public class PlatformCBCSymmetricCipher : DefaultCBCSymmetricCipher
    {
    }
}

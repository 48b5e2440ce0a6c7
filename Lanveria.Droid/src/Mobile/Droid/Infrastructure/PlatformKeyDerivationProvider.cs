using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// PBKDF2 (HMAC-SHA256) from a passphrase and a random salt to a 256-bit symmetric key. The salt
    /// is returned with the key so the same key can be made again from the passphrase.
    /// </summary>
    public class PlatformKeyDerivationProvider : KeyDerivationProvider
    {
        private const int SaltSizeInBytes = 16;
        private const int Iterations = 10000;
        private const int KeySizeInBits = 256;

        public SaltedCipherParameter DeriveSymmetricKey(string passphrase)
        {
            var salt = new byte[SaltSizeInBytes];
            new SecureRandom().NextBytes(salt);
            return Derive(passphrase, salt);
        }

        public SaltedCipherParameter RecreateDerivedSymmetricKey(string passphrase, string salt)
        {
            return Derive(passphrase, new SaltedCipherParameter { SaltBase64String = salt }.SaltBytes);
        }

        private static SaltedCipherParameter Derive(string passphrase, byte[] salt)
        {
            var generator = new Pkcs5S2ParametersGenerator(new Sha256Digest());
            generator.Init(PbeParametersGenerator.Pkcs5PasswordToUtf8Bytes(passphrase.ToCharArray()), salt, Iterations);
            var key = (KeyParameter)generator.GenerateDerivedMacParameters(KeySizeInBits);
            return new SaltedCipherParameter { CipherBytes = key.GetKey(), SaltBytes = salt };
        }
    }
}

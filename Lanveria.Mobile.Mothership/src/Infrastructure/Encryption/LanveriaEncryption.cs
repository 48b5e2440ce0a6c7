/*
 * Routes encryption and decryption by key text. Each method parses the serialized key with
 * EncryptionKey.Read and hands the data to the symmetric or RSA helper according to KeyType. Key
 * types with no matching branch end in a SecurityException.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class LanveriaEncryption : Domain.Security.Encryption
    {
        /// <summary>
        /// Encryption handles only CBC and RSA keys; a CTR key string reaches the exception below.
        /// </summary>
        public static string Encrypt(string input, string encryptionKey)
        {
            var key = EncryptionKey.Read(encryptionKey);

            if (key.KeyType == EncryptionKey.EncryptionKeyType.SymmetricCBC)
            {
                return LanveriaSymmetricEncryption.EncryptString(input, key);
            }

            if (key.KeyType == EncryptionKey.EncryptionKeyType.RSA)
            {
                // encrypt with server public key
                return LanveriaRsaEncryption.RsaEncryptWithPublic(input, key);
            }

            throw new System.Security.SecurityException("Unknown decryption key");
        }

        /// <summary>
        /// Same key dispatch as the string overload, for byte input.
        /// </summary>
        public static byte[] Encrypt(byte[] input, string encryptionKey)
        {
            var key = EncryptionKey.Read(encryptionKey);

            if (key.KeyType == EncryptionKey.EncryptionKeyType.SymmetricCBC)
            {
                return LanveriaSymmetricEncryption.Encrypt(input, key);
            }

            if (key.KeyType == EncryptionKey.EncryptionKeyType.RSA)
            {
                // encrypt with server public key
                return LanveriaRsaEncryption.RsaEncryptWithPublic(input, key);
            }

            throw new System.Security.SecurityException("Unknown decryption key");
        }

        /// <summary>
        /// The byte overload decrypts CBC and RSA only, while the string overload below also
        /// accepts CTR.
        /// </summary>
        public static byte[] Decrypt(byte[] input, string encryptionKey)
        {
            var key = EncryptionKey.Read(encryptionKey);
            
            switch (key.KeyType)
            {
                case EncryptionKey.EncryptionKeyType.SymmetricCBC:
                {                    
                    return LanveriaSymmetricEncryption.Decrypt(input, key);
                }
                case EncryptionKey.EncryptionKeyType.RSA:
                {
                    return LanveriaRsaEncryption.RsaDecryptWithPrivate(input, key);
                }
            }

            throw new System.Security.SecurityException("Unknown decryption key");
        }

        public static string Decrypt(string input, string encryptionKey)
        {
            var key = EncryptionKey.Read(encryptionKey);
            
            switch (key.KeyType)
            {
                case EncryptionKey.EncryptionKeyType.SymmetricCBC:
                {
                    return LanveriaSymmetricEncryption.DecryptString(input, key);
                }
                // CTR shares the CBC call, because LanveriaSymmetricEncryption picks the cipher
                // from the key's own KeyType.
                case EncryptionKey.EncryptionKeyType.SymmetricCTR:
                {
                    return LanveriaSymmetricEncryption.DecryptString(input, key);
                }
                case EncryptionKey.EncryptionKeyType.RSA:
                {
                    return LanveriaRsaEncryption.RsaDecryptWithPrivate(input, key);
                }
            }                        

            throw new System.Security.SecurityException("Unknown decryption key");
        }
    }
}

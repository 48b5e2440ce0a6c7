/*
 * Wraps the symmetric ciphers behind string and byte helpers. The EncryptionKey overloads take the
 * key text and KeyType from a symmetric key object, the typed overloads pick a cipher with
 * GetCipher, and CipherParameter converts between plain text, Base64 and bytes. Keys travel as
 * Base64 text, the form GenerateAesKey produces.
 */
using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
	public static class LanveriaSymmetricEncryption
    {        
        public static string EncryptString(string messagePlainText, string cipherKeyBase64, EncryptionKey.EncryptionKeyType keyType)
        {                  
            // The message enters as PlainText and the result leaves as Base64String, so
            // DecryptString must receive that Base64 text.
            return GetCipher(keyType).Encrypt(new CipherParameter { PlainText = messagePlainText }, new CipherParameter { Base64String = cipherKeyBase64 }).Base64String;
        }

	    /// <summary>
	    /// For CBC a cipher registered with Ioc takes priority over DefaultCBCSymmetricCipher; CTR
	    /// always gets DefaultCTRSymmetricCipher; any other type returns null.
	    /// </summary>
	    private static SymmetricCipher GetCipher(EncryptionKey.EncryptionKeyType keyType)
	    {
	        SymmetricCipher cipher = null;

	        if (keyType == EncryptionKey.EncryptionKeyType.SymmetricCBC)
	        {
	            // checks for a custom CBC cipher via IoC and falls back on the normal one if none is found
	            cipher = Ioc.Get<CBCSymmetricCipher>();
	            if (cipher == null)
	            {
	                cipher = new DefaultCBCSymmetricCipher();
	            }
	        }

	        if (keyType == EncryptionKey.EncryptionKeyType.SymmetricCTR)
	        {
	            cipher = new DefaultCTRSymmetricCipher();
	        }
	        
	        return cipher;
	    }

	    public static string DecryptString(string messageBase64, string cipherKeyBase64, EncryptionKey.EncryptionKeyType keyType)
        {  
            return GetCipher(keyType).Decrypt(new CipherParameter { Base64String = messageBase64 }, new CipherParameter { Base64String = cipherKeyBase64 }).PlainText;
        }    

        /// <summary>
        /// Byte overloads skip text conversion of the message on both ends; only the key is Base64.
        /// </summary>
        public static byte[] Encrypt(byte[] message, string cipherKeyBase64, EncryptionKey.EncryptionKeyType keyType)
        {
            return GetCipher(keyType).Encrypt(new CipherParameter { Bytes = message }, new CipherParameter { Base64String = cipherKeyBase64 }).Bytes;
        }

        public static byte[] Decrypt(byte[] message, string cipherKeyBase64, EncryptionKey.EncryptionKeyType keyType)
        {            
            return GetCipher(keyType).Decrypt(new CipherParameter { Bytes = message }, new CipherParameter { Base64String = cipherKeyBase64 }).Bytes;
        }

        /// <summary>
        /// The cast to SymmetricEncryptionKey throws InvalidCastException for an RsaEncryptionKey,
        /// so only CBC or CTR keys belong in these overloads.
        /// </summary>
        public static string DecryptString(string message, EncryptionKey cipherKey)
        {
            return DecryptString(message, ((SymmetricEncryptionKey)cipherKey).EncryptionKey, cipherKey.KeyType);
        }

        public static byte[] Decrypt(byte[] message, EncryptionKey cipherKey)
        {
            return Decrypt(message, ((SymmetricEncryptionKey)cipherKey).EncryptionKey, cipherKey.KeyType);
        }

        public static byte[] Encrypt(byte[] message, EncryptionKey cipherKey)
        {
            return Encrypt(message, ((SymmetricEncryptionKey)cipherKey).EncryptionKey, cipherKey.KeyType);
        }

        public static string EncryptString(string message, EncryptionKey cipherKey)
        {
            return EncryptString(message, ((SymmetricEncryptionKey)cipherKey).EncryptionKey, cipherKey.KeyType);
        }        

		public static string GenerateAesKey()
		{
			var keyGenerator = new CipherKeyGenerator();
			// 256 bits gives a 32-byte key, whose Base64 text is 44 characters long with one
			// trailing "=".
			keyGenerator.Init(new KeyGenerationParameters(new SecureRandom(), 256));

			return System.Convert.ToBase64String(keyGenerator.GenerateKey());
		}
    }
}

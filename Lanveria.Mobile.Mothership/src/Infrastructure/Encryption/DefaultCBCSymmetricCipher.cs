using System;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class DefaultCBCSymmetricCipher : CBCSymmetricCipher
    {
        /// <summary>
        /// Encrypt the specified data using a specified key.
        /// </summary>
        /// <param name="input">The data to encrypt.</param>
        /// <param name="cipherKey">The key to use when encrypting.</param>
        /// <returns>The encrypted data.</returns>
        public CipherParameter Encrypt(CipherParameter input, CipherParameter cipherKey)
        {
            byte[] encryptedData = Encrypt(input.Bytes, cipherKey.Bytes);
            return new CipherParameter { Bytes = encryptedData };
        }

        public byte[] Encrypt(byte[] input, byte[] cipherKey)
        {
            var cipher = CipherUtilities.GetCipher("AES/CBC/PKCS7Padding");

            // Create our random initialization vector
            byte[] iv = new byte[cipher.GetBlockSize()];
            var rnd = SecureRandom.GetInstance("SHA1PRNG");
            rnd.NextBytes(iv);

            // Initialize cipher mode
            cipher.Init(true, new ParametersWithIV(ParameterUtilities.CreateKeyParameter("AES", cipherKey), iv));

            // Encrypt our input data
            byte[] encryptedData = cipher.DoFinal(input);

            // Create our final buffer containing our iv and our encrypted data
            byte[] finalBuffer = new byte[encryptedData.Length + iv.Length];

            // Copy the iv and encrypted data into the final buffer
            Array.Copy(iv, 0, finalBuffer, 0, iv.Length);
            Array.Copy(encryptedData, 0, finalBuffer, iv.Length, encryptedData.Length);

            return finalBuffer;
        }

        public CipherParameter Decrypt(CipherParameter input, CipherParameter cipherKey)
        {
            byte[] decryptedMessage = Decrypt(input.Bytes, cipherKey.Bytes);
            return new CipherParameter { Bytes = decryptedMessage };
        }

        /// <summary>
        /// Decrypt the specified data using a specified key.
        /// </summary>
        /// <param name="input">The data to decrypt (iv followed by the encrypted data).</param>
        /// <param name="cipherKey">The key to use when decrypting.</param>
        /// <returns>The decrypted data.</returns>
        public byte[] Decrypt(byte[] input, byte[] cipherKey)
        {
            var cipher = CipherUtilities.GetCipher("AES/CBC/PKCS7Padding");
            int blockSize = cipher.GetBlockSize();

            // Get our initialization vector from the input data
            byte[] iv = new byte[blockSize];
            Array.Copy(input, 0, iv, 0, blockSize);

            // Initialize cipher mode
            cipher.Init(false, new ParametersWithIV(ParameterUtilities.CreateKeyParameter("AES", cipherKey), iv));

            // Copy our encrypted message
            byte[] dataBuffer = new byte[input.Length - blockSize];
            Array.Copy(input, blockSize, dataBuffer, 0, input.Length - blockSize);

            return cipher.DoFinal(dataBuffer);
        }
    }
}

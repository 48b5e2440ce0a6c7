using System;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class DefaultCTRSymmetricCipher : CTRSymmetricCipher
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
            return (new CipherParameter {Bytes = encryptedData});
        }

        public byte[] Encrypt(byte[] input, byte[] cipherKey)
        {
            var cipher = CipherUtilities.GetCipher("AES/CTR/NoPadding");
            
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

            // Return our buffer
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
        /// <param name="input">The data to decrypt.</param>
        /// <param name="cipherKey">The key to use when decrypting.</param>
        /// <returns>The decrypted data.</returns>
        public byte[] Decrypt(byte[] input, byte[] cipherKey)
        {
            var cipher = CipherUtilities.GetCipher("AES/CTR/NoPadding");
            int blockSize = (cipher.GetBlockSize());

            // Allocate out byte data array
            byte[] iv = new byte[blockSize];

            // Get our initialization vector from the input data
            Array.Copy(input, 0, iv, 0, blockSize);

            // Initialize cipher mode
            cipher.Init(false, new ParametersWithIV(ParameterUtilities.CreateKeyParameter("AES", cipherKey), iv));

            // Allocate our cipher buffer
            byte[] dataBuffer = new byte[input.Length - blockSize];

            // Copy our encrypted message
            Array.Copy(input, blockSize, dataBuffer, 0, input.Length - blockSize);

            // Decrypt our message
            byte[] decryptedMessage = cipher.DoFinal(dataBuffer);

            return decryptedMessage;                     
        }
    }
}

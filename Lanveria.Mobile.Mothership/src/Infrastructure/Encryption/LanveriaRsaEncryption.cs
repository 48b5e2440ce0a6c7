using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System;
using System.Text;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    /// <summary>
    /// RSA Helper
    /// </summary>
    public static class LanveriaRsaEncryption
    {
        private enum EncryptionMode
        {
            Encrypt = 1,
            Decrypt = 2
        }

        #region Signature

        /// <summary>
        /// Signes the using private key.
        /// </summary>
        /// <param name="privateKey">The private key.</param>
        /// <param name="textToHash">The text to hash.</param>
        /// <returns></returns>
        public static string SignUsingPrivateKey(string privateKey, string textToHash)
        {
            return Sign(ReadPrivateKey(privateKey), textToHash);
        }

        /// <summary>
        /// Signes the using public key.
        /// </summary>
        /// <param name="publicKey">The public key.</param>
        /// <param name="textToHash">The text to hash.</param>
        /// <returns></returns>
        public static string SignUsingPublicKey(string publicKey, string textToHash)
        {
            return Sign(ReadPublicKey(publicKey), textToHash);
        }

        /// <summary>
        /// Signs the SHA-256 hash of the UTF-8 bytes of the text. With a 2048-bit key the signature
        /// is 256 bytes, which gives 344 Base64 characters.
        /// </summary>
        private static string Sign(RsaKeyParameters key, string textToHash)
        {
            // The algorithm name must stay identical to the one in VerifySignature, or no
            // signature will verify.
            var signEngine = SignerUtilities.GetSigner("SHA256withRSA");
            signEngine.Init(true, key);

            var toSignData = Encoding.UTF8.GetBytes(textToHash);
            // The verifier must hash exactly these bytes. Any difference in whitespace, line
            // endings or Unicode normalization makes verification return false.
            signEngine.BlockUpdate(toSignData, 0, toSignData.Length);

            var sig = signEngine.GenerateSignature();

            var sign = Convert.ToBase64String(sig);

            return sign;
        }

        /// <summary>
        /// Verifies the signature using public key.
        /// </summary>
        /// <param name="publicKey">The public key.</param>
        /// <param name="textToHash">The text to hash.</param>
        /// <param name="receivedSignature">The received signature.</param>
        /// <returns></returns>
        public static bool VerifySignatureUsingPublicKey(string publicKey, string textToHash, string receivedSignature)
        {
            return VerifySignature(ReadPublicKey(publicKey), textToHash, receivedSignature);
        }

        /// <summary>
        /// Verifies the signature using private key.
        /// </summary>
        /// <param name="privateKey">The private key.</param>
        /// <param name="textToHash">The text to hash.</param>
        /// <param name="receivedSignature">The received signature.</param>
        /// <returns></returns>
        public static bool VerifySignatureUsingPrivateKey(string privateKey, string textToHash,
            string receivedSignature)
        {
            var crtKey = (RsaPrivateCrtKeyParameters) ReadPrivateKey(privateKey);
            return VerifySignature(new RsaKeyParameters(false, crtKey.Modulus, crtKey.PublicExponent), textToHash,
                receivedSignature);
        }

        private static bool VerifySignature(RsaKeyParameters key, string textToHash, string receivedSignature)
        {
            var signature = SignerUtilities.GetSigner("SHA256withRSA");
            signature.Init(false, key);

            // Input that is not valid Base64 throws FormatException before any check is made. A
            // wrong signature in valid Base64 only yields false.
            var expectedSig = Convert.FromBase64String(receivedSignature);
            var sigBytes = Encoding.UTF8.GetBytes(textToHash);
            signature.BlockUpdate(sigBytes, 0, sigBytes.Length);

            return signature.VerifySignature(expectedSig);
        }

        #endregion

        #region Encoding

        /// <summary>
        /// Encode string to Base64.
        /// </summary>
        /// <param name="plainText">The plain text.</param>
        /// <returns></returns>
        public static string Base64Encode(string plainText)
        {
            // A null string throws ArgumentNullException. An empty string yields an empty Base64
            // string.
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Get Bytes from Base64.
        /// </summary>
        /// <param name="base64Text">The base64 text.</param>
        /// <returns></returns>
        public static byte[] GetBytesFromBase64(string base64Text)
        {
            return Convert.FromBase64String(base64Text);
        }

        /// <summary>
        /// Read a Base64 DER encoded public key.
        /// </summary>
        /// <param name="publicKey">The public key.</param>
        /// <returns></returns>
        public static RsaKeyParameters ReadPublicKey(string publicKey)
        {
            var publicKeyBytes = Convert.FromBase64String(publicKey);

            // Expects a DER-encoded SubjectPublicKeyInfo, the format CreateRsaKeyPair produces.
            // PEM text with its header lines is not valid Base64 and fails above.
            var key = PublicKeyFactory.CreateKey(publicKeyBytes);

            // Throws InvalidCastException when the encoded key is not an RSA key.
            return (RsaKeyParameters) key;
        }

        /// <summary>
        /// Read a Base64 DER encoded private key.
        /// </summary>
        /// <param name="privateKey">The private key.</param>
        /// <returns></returns>
        public static RsaKeyParameters ReadPrivateKey(string privateKey)
        {
            var privateKeyBytes = Convert.FromBase64String(privateKey);

            // Expects DER-encoded PKCS#8 PrivateKeyInfo, the format CreateRsaKeyPair produces.
            var key = PrivateKeyFactory.CreateKey(privateKeyBytes);

            // Throws InvalidCastException when the encoded key is not an RSA key.
            return (RsaKeyParameters) key;
        }

        #endregion

        #region Encryption

        /// <summary>
        /// Encryption with private key (Base64).
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <param name="privateKey">The private key.</param>
        /// <returns></returns>
        public static string RsaEncryptWithPrivate(string clearText, string privateKey)
        {
            return RsaEncrypt(clearText, ReadPrivateKey(privateKey));
        }

        /// <summary>
        /// Encryption with public key (Base64).
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <param name="publicKey">The public key.</param>
        /// <returns></returns>
        public static string RsaEncryptWithPublic(string clearText, string publicKey)
        {
            return RsaEncrypt(clearText, ReadPublicKey(publicKey));
        }

        /// <summary>
        /// Encryption with private key (bytes).
        /// </summary>
        /// <param name="input">The input to encrypt.</param>
        /// <param name="privateKey">The private key.</param>
        /// <returns></returns>
        public static byte[] RsaEncryptWithPrivate(byte[] input, string privateKey)
        {
            return RsaEncrypt(input, ReadPrivateKey(privateKey));
        }

        /// <summary>
        /// Encryption with public key (bytes).
        /// </summary>
        /// <param name="input">The input to encrypt.</param>
        /// <param name="publicKey">The public key.</param>
        /// <returns></returns>
        public static byte[] RsaEncryptWithPublic(byte[] input, string publicKey)
        {
            return RsaEncrypt(input, ReadPublicKey(publicKey));
        }

        private static string RsaEncrypt(string clearText, RsaKeyParameters key)
        {
            var bytesToEncrypt = Encoding.UTF8.GetBytes(clearText);
            // PKCS#1 v1.5 encodes the whole input as one block, so the UTF-8 byte count is capped
            // at the key size minus 11 bytes. For a 2048-bit key that is 256 - 11 = 245 bytes, and
            // longer input throws. Non-ASCII characters take 2 to 4 bytes each, so fewer than 245
            // characters may fit.
            var encryptEngine = new Pkcs1Encoding(new RsaEngine());
            encryptEngine.Init(true, key);

            // The ciphertext is always as long as the modulus. For 2048 bits that is 256 bytes,
            // which gives 344 Base64 characters.
            return Convert.ToBase64String(encryptEngine.ProcessBlock(bytesToEncrypt, 0, bytesToEncrypt.Length));
        }

        private static byte[] RsaEncrypt(byte[] input, RsaKeyParameters key)
        {
            var encryptEngine = new Pkcs1Encoding(new RsaEngine());
            encryptEngine.Init(true, key);

            return encryptEngine.ProcessBlock(input, 0, input.Length);
        }

        #endregion

        #region Decryption

        /// <summary>
        /// Decryption with private key (bytes).
        /// </summary>
        /// <param name="input">The input to decrypt.</param>
        /// <param name="privateKey">The private key.</param>
        /// <returns></returns>
        public static byte[] RsaDecryptWithPrivate(byte[] input, string privateKey)
        {
            return RsaDecrypt(input, ReadPrivateKey(privateKey));
        }

        /// <summary>
        /// Decryption with public key (bytes).
        /// </summary>
        /// <param name="input">The input to decrypt.</param>
        /// <param name="publicKey">The public key.</param>
        /// <returns></returns>
        public static byte[] RsaDecryptWithPublic(byte[] input, string publicKey)
        {
            return RsaDecrypt(input, ReadPublicKey(publicKey));
        }

        /// <summary>
        /// Decryption with private key (Base64).
        /// </summary>
        /// <param name="base64Input">The base64 input to decrypt.</param>
        /// <param name="privateKey">The private key.</param>
        /// <returns></returns>
        public static string RsaDecryptWithPrivate(string base64Input, string privateKey)
        {
            return RsaDecrypt(base64Input, ReadPrivateKey(privateKey));
        }

        /// <summary>
        /// Decryption with public key (Base64).
        /// </summary>
        /// <param name="base64Input">The base64 input to decrypt.</param>
        /// <param name="publicKey">The public key.</param>
        /// <returns></returns>
        public static string RsaDecryptWithPublic(string base64Input, string publicKey)
        {
            return RsaDecrypt(base64Input, ReadPublicKey(publicKey));
        }

        private static string RsaDecrypt(string base64Input, RsaKeyParameters key)
        {
            var bytesToDecrypt = Convert.FromBase64String(base64Input);

            var decryptEngine = new Pkcs1Encoding(new RsaEngine());
            decryptEngine.Init(false, key);
            // The input must be exactly one ciphertext block made with the matching key of the
            // pair. Wrong length, wrong key or bad padding throws here rather than returning
            // garbage.
            var decrypted = decryptEngine.ProcessBlock(bytesToDecrypt, 0, bytesToDecrypt.Length);

            // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing. Text
            // encrypted by a non-UTF-8 sender comes back altered without an error.
            return Encoding.UTF8.GetString(decrypted, 0, decrypted.Length);
        }

        private static byte[] RsaDecrypt(byte[] input, RsaKeyParameters key)
        {
            var decryptEngine = new Pkcs1Encoding(new RsaEngine());
            decryptEngine.Init(false, key);
            return decryptEngine.ProcessBlock(input, 0, input.Length);
        }

        #endregion

        #region Main

        /// <summary>
        /// Decryption with private key (Base64).
        /// </summary>
        /// <param name="base64Input">The base64 input to decrypt.</param>
        /// <param name="key">The Encryption key.</param>
        /// <returns></returns>
        public static string RsaDecryptWithPrivate(string base64Input, EncryptionKey key)
        {
            // A key of another EncryptionKey type throws InvalidCastException. A null key throws
            // NullReferenceException when PrivateKey is read.
            return RsaDecryptWithPrivate(base64Input, ((RsaEncryptionKey) key).PrivateKey);
        }

        /// <summary>
        /// Decryption with private key (bytes).
        /// </summary>
        /// <param name="base64Input">The input to decrypt.</param>
        /// <param name="key">The Encryption key.</param>
        /// <returns></returns>
        public static byte[] RsaDecryptWithPrivate(byte[] base64Input, EncryptionKey key)
        {
            return RsaDecryptWithPrivate(base64Input, ((RsaEncryptionKey) key).PrivateKey);
        }

        /// <summary>
        /// Encryption with public key (bytes).
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <param name="key">The Encryption key.</param>
        /// <returns></returns>
        public static byte[] RsaEncryptWithPublic(byte[] clearText, EncryptionKey key)
        {
            // A key of another EncryptionKey type throws InvalidCastException. A null key throws
            // NullReferenceException when PublicKey is read.
            return RsaEncryptWithPublic(clearText, ((RsaEncryptionKey) key).PublicKey);
        }

        /// <summary>
        /// Encryption with public key (Base64).
        /// </summary>
        /// <param name="clearText">The clear text.</param>
        /// <param name="key">The Encryption key.</param>
        /// <returns></returns>
        public static string RsaEncryptWithPublic(string clearText, EncryptionKey key)
        {
            return RsaEncryptWithPublic(clearText, ((RsaEncryptionKey) key).PublicKey);
        }

        /// <summary>
        /// Create a RSA key pair.
        /// </summary>
        /// <returns></returns>
        public static RsaEncryptionKey CreateRsaKeyPair()
        {
            // The key size sets the single-block limits used above: 245 bytes of plaintext and 256
            // bytes of ciphertext.
            var keyGenerationParameters = new KeyGenerationParameters(new SecureRandom(), 2048);

            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);

            // Generate private / public Key pair.
            var asymmetricCipherKeyPair = keyPairGenerator.GenerateKeyPair();

            // Get DER encoded private key info and subject public key info.
            var privateKey =
                Convert.ToBase64String(
                    PrivateKeyInfoFactory.CreatePrivateKeyInfo(asymmetricCipherKeyPair.Private).ToAsn1Object().GetDerEncoded());
            // Both keys are encoded in the exact formats ReadPrivateKey and ReadPublicKey parse,
            // so the returned pair round-trips through this class.
            var publicKey =
                Convert.ToBase64String(
                    SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(asymmetricCipherKeyPair.Public).ToAsn1Object().GetDerEncoded());

            // The private key comes first in the constructor argument order.
            return new RsaEncryptionKey(privateKey, publicKey);
        }

        #endregion
    }
}

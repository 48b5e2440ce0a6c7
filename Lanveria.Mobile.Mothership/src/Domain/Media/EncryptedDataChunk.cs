/*
 * Holds one piece of binary data that can be read either encrypted or in the clear, converting
 * between the two through LanveriaEncryption with a stored key. A chunk is created from whichever
 * form the caller has. The other form is computed on the first read of EncryptedBytes or
 * UnencryptedBytes and is then cached in its field. ChangeEncryptionKey swaps the key and drops
 * cached ciphertext when plaintext is on hand, so the data is re-encrypted under the new key.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    /// <summary>
    /// A unit of encrypted data (e.g. a thumbnail)
    /// </summary>
    public class EncryptedDataChunk
    {
        /// <summary>
        /// Returns null for null input rather than an empty chunk, so callers must check the
        /// result.
        /// </summary>
        public static EncryptedDataChunk CreateFromEncryptedData(byte[] encryptedData, string encryptonKey)
        {
            if (encryptedData == null)
                return null;

            return new EncryptedDataChunk
            {
                _encryptedData = encryptedData,
                _encryptionKey = encryptonKey
            };
        }

        public static EncryptedDataChunk CreateFromUnencryptedData(byte[] unencryptedData, string encryptonKey)
        {
            if (unencryptedData == null)
                return null;

            return new EncryptedDataChunk
            {
                _unencryptedData = unencryptedData,
                _encryptionKey = encryptonKey
            };
        }

        private byte[] _encryptedData = null;
        private byte[] _unencryptedData = null;
        private string _encryptionKey = null;

        public byte[] EncryptedBytes
        {
            get 
            {
                // A chunk made by either factory always has one form set, so this returns null
                // only for a chunk built some other way.
                if (_encryptedData == null && _unencryptedData == null)
                    return null;
                // Encryption runs once; later reads return the cached array.
                if (_encryptedData == null)
                    _encryptedData = LanveriaEncryption.Encrypt(_unencryptedData, _encryptionKey);
                return _encryptedData;
            }
        }

        public byte[] UnencryptedBytes
        {
            get
            {
                if (_encryptedData == null && _unencryptedData == null)
                    return null;
                if (_unencryptedData == null)
                    _unencryptedData = LanveriaEncryption.Decrypt(_encryptedData, _encryptionKey);
                return _unencryptedData;
            }
        }

        public void ChangeEncryptionKey(string key)
        {
            // When plaintext exists, the old ciphertext is discarded so the next EncryptedBytes
            // read encrypts again with the new key. When only ciphertext is held, it is kept as
            // is, and a later UnencryptedBytes read decrypts it with the new key.
            if (_unencryptedData != null)
                _encryptedData = null;
            _encryptionKey = key;
        }
    }
}

/*
 * Holds a cipher byte array and a salt byte array, each readable and writable as UTF-8 text or as
 * Base64. Only the bytes are stored, and each text view converts on every access.
 */
using System;
using System.Text;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class SaltedCipherParameter
    {
        public string CipherPlainText
        {
            get { return Encoding.UTF8.GetString(CipherBytes, 0, CipherBytes.Length); }                
            set { CipherBytes = Encoding.UTF8.GetBytes(value); }
        }
        
        public string CipherBase64String
        {
            get { return Convert.ToBase64String(CipherBytes); }
            set { CipherBytes = Convert.FromBase64String(value); }
        }

        public byte[] CipherBytes { get; set; }

        /// <summary>
        /// Setting SaltPlainText to "ab" stores bytes 0x61 0x62, which SaltBase64String then reads
        /// as "YWI=".
        /// </summary>
        public string SaltPlainText
        {
            get { return Encoding.UTF8.GetString(SaltBytes, 0, SaltBytes.Length); }                
            set { SaltBytes = Encoding.UTF8.GetBytes(value); }
        }
        
        public string SaltBase64String
        {
            get { return Convert.ToBase64String(SaltBytes); }
            set { SaltBytes = Convert.FromBase64String(value); }
        }

        public byte[] SaltBytes { get; set; }
    }
}

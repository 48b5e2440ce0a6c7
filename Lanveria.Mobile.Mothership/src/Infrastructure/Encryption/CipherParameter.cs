/*
 * Holds one byte array with two text views over it: PlainText as UTF-8 and Base64String as Base64.
 * Setting either view replaces Bytes, and reading either view before Bytes is set throws.
 */
using System;
using System.Text;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class CipherParameter
    {
        public string PlainText
        {
            get { return Encoding.UTF8.GetString(Bytes, 0, Bytes.Length); }
            set { Bytes = Encoding.UTF8.GetBytes(value); }
        }

        public string Base64String
        {
            get { return Convert.ToBase64String(Bytes); }
            set { Bytes = Convert.FromBase64String(value); }
        }

        public byte[] Bytes { get; set; }
    }
}

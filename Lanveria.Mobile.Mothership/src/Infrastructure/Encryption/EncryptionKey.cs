/*
 * Parses and produces the tagged text forms of encryption keys and picks the concrete key class.
 * Read inspects the wrapper markers, FromSymmetricKey chooses by message version, and KeyType maps
 * the runtime class back to an enum that callers switch on. Each subclass's Serialize writes the
 * markers that Read looks for, so the two must change together.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Communication;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
	/// <summary>
	/// Encryption key.
	/// </summary>
	public abstract class EncryptionKey 
	{		
		public enum EncryptionKeyType { Unknown, RSA, SymmetricCBC, SymmetricCTR }

	    /// <summary>
	    /// Derived from the runtime type rather than stored, so a subclass not listed here reports
	    /// Unknown, which the dispatching methods in LanveriaEncryption reject with an exception.
	    /// </summary>
	    public EncryptionKeyType KeyType
	    {
	        get
	        {
	            if (this is SymmetricCBCEncryptionKey)
	            {
	                return EncryptionKeyType.SymmetricCBC;
	            }

	            if (this is SymmetricCTREncryptionKey)
	            {
	                return EncryptionKeyType.SymmetricCTR;
	            }

	            if (this is RsaEncryptionKey)
	            {
	                return EncryptionKeyType.RSA;
	            }

	            return EncryptionKeyType.Unknown;
	        }
	    }

		/// <summary>
		/// Reads a key based on it's serialization representation strings
		/// </summary>
		/// <param name="key">string containing key information</param>
		/// <returns>Encryption key</returns>
		public static EncryptionKey Read(string key)
		{
			// The CBC check comes first; a CTR string does not match it because its opening marker
			// differs after "Symmetric". Replace removes every occurrence of the marker, not only
			// the ones at the ends.
			if (key.StartsWith("{---Symmetric---}") && key.EndsWith("{---EndSymmetric---}"))
				return new SymmetricCBCEncryptionKey(key.Replace("{---Symmetric---}", "").Replace("{---EndSymmetric---}", ""));

		    // The CTR form uses the same marker at both ends, matching
		    // SymmetricCTREncryptionKey.Serialize.
		    if (key.StartsWith("{---SymmetricCTR---}") && key.EndsWith("{---SymmetricCTR---}"))
		        return new SymmetricCTREncryptionKey(key.Replace("{---SymmetricCTR---}", "").Replace("{---SymmetricCTR---}", ""));


            if (key.StartsWith("{---RSA---}") && key.EndsWith("{---EndRSA---}"))
			{
				string publicKey = null;

				// The offsets 14 and 15 are the lengths of the opening Public and Private markers,
				// so each substring starts just after its marker and ends at the matching closing
				// marker; an absent section leaves that key null.
				if (key.Contains("{---Public---}"))
					publicKey = key.Substring(key.IndexOf("{---Public---}") + 14, key.IndexOf("{---EndPublic--}") - (key.IndexOf("{---Public---}") + 14));

				string privateKey = null;

				if (key.Contains("{---Private---}"))
					privateKey = key.Substring(key.IndexOf("{---Private---}") + 15, key.IndexOf("{---EndPrivate--}") - (key.IndexOf("{---Private---}") + 15));

				return new RsaEncryptionKey(privateKey, publicKey);
			}			

			throw new Exception("Could not read encryption key");
		}		

		/// <summary>
		/// Creates an RSA encryption key from the private and/or public key strings.
		/// </summary>
		/// <param name="privateKey">Private key.</param>
		/// <param name="publicKey">Public key.</param>
		/// <returns>Encryption key</returns>
		public static EncryptionKey FromRsaKeys(string privateKey, string publicKey)
		{
			return new RsaEncryptionKey(privateKey, publicKey);
		}

        public static EncryptionKey FromSymmetricKey(string encryptionKey, string version)
        {
            // A null or empty version selects CBC, MessageVersion.One selects CTR, and any other
            // value throws.
            if (string.IsNullOrEmpty(version))
            {
                return new SymmetricCBCEncryptionKey(encryptionKey);
            }

            if (version == MessageVersion.One)
            {
                return new SymmetricCTREncryptionKey(encryptionKey);
            }

            throw new Exception("Encryption version not specified");
        }		

		/// <summary>
		/// Serializes an encryption key format
		/// </summary>
		/// <returns>Serialized representation string.</returns>
		public abstract string Serialize();
	}


}

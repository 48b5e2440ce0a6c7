/*
 * Symmetric key for the CBC path, holding its key text and serializing it between the Symmetric
 * markers that EncryptionKey.Read matches.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
	public class SymmetricCBCEncryptionKey : EncryptionKey, SymmetricEncryptionKey
	{
		public SymmetricCBCEncryptionKey(string encryptionKey)
		{
			EncryptionKey = encryptionKey;
		}

	    public string EncryptionKey { get; }

	    public override string Serialize()
		{
			return "{---Symmetric---}" + EncryptionKey + "{---EndSymmetric---}";
		}
	}
}

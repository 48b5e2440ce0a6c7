using System.Text;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public class RsaEncryptionKey : EncryptionKey
    {
	    public RsaEncryptionKey(string privateKey, string publicKey)
	    {
		    PublicKey = publicKey;
		    PrivateKey = privateKey;
	    }

	    public string PublicKey { get; }

	    public string PrivateKey { get; }

	    /// <summary>
	    ///  Serializes the RSA keys into a format that can be later deserialized
	    /// </summary>
	    /// <returns>serialized version of the key elements</returns>
	    public override string Serialize()
	    {
		    StringBuilder sb = new StringBuilder();
		    sb.Append("{---RSA---}");

		    if (PublicKey != null)
		    {
			    sb.Append("{---Public---}");
			    sb.Append(PublicKey);
			    sb.Append("{---EndPublic--}");
		    }

		    if (PrivateKey != null)
		    {
			    sb.Append("{---Private---}");
			    sb.Append(PrivateKey);
			    sb.Append("{---EndPrivate--}");
		    }

		    sb.Append("{---EndRSA---}");

		    return sb.ToString();
	    }
    }
}

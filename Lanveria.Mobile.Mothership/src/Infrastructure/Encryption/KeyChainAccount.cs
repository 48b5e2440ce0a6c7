/*
 * Holds an account name with string properties and converts it to and from text of escaped
 * key=value pairs joined by "&", with the name stored under the reserved key __username__.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
	public class KeyChainAccount {
		public virtual string Username { get; set; }
		public virtual Dictionary<string, string> Properties { get; private set; }

		public KeyChainAccount() : this ("") {
		}
		public KeyChainAccount(string username) : this (username, null) {
		}
		public KeyChainAccount(string username, IDictionary<string, string> properties) {
			this.Username = username;
			// A given dictionary is copied, so later changes to the caller's dictionary do not
			// reach the account.
			if (properties == null)
				Properties = new Dictionary<string, string>();
			else
				Properties = new Dictionary<string, string> (properties);
		}
		public string Serialize()
		{
		    StringBuilder sb = new StringBuilder();
		    sb.Append("__username__=");
		    // Escaping turns "&" and "=" inside names and values into percent codes, which keeps
		    // the splits in Deserialize correct; user "a b" with property x=1 gives
		    // "__username__=a%20b&x=1".
		    sb.Append(Uri.EscapeDataString(Username));

		    foreach (var entry in Properties)
		    {
		        sb.Append("&");
		        sb.Append(Uri.EscapeDataString(entry.Key));
		        sb.Append("=");
		        sb.Append(Uri.EscapeDataString(entry.Value));
		    }

		    return sb.ToString();
		}

		public static KeyChainAccount Deserialize (string serializedString){
		    var ret = new KeyChainAccount ();

			var allValues = serializedString.Split ('&');

			foreach (var value in allValues) {
				var pv = value.Split ('=');
				var key = Uri.UnescapeDataString (pv [0]);
				// A piece without "=" yields an empty value; a later duplicate key overwrites an
				// earlier one.
				var val = pv.Length > 1 ? Uri.UnescapeDataString (pv [1]) : "";
				if (key == "__username__")
					ret.Username = val;
				else
					ret.Properties [key] = val;
			}	
		    return ret;
		}
		public override string ToString() {
			return Serialize ();
		}
		
	}
}

/*
 * Holds a token and a list of feature names, which Newtonsoft.Json serializes under "token" and
 * "feature_set".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public class AuthenticateWithTokenRequestMessage
    {
		[JsonProperty("token")]
		public string Token { get; set; }

		[JsonProperty("feature_set")]
		public List<string> FeatureSet { get; set; }

		public AuthenticateWithTokenRequestMessage(string token, List<string> featureSet)
		{
			Token = token;

			// The caller's list reference is kept, not copied, so later changes to that list
			// appear when this object is serialized.
			FeatureSet = featureSet;
		}
    }
}

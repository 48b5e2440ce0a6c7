/*
 * Decodes JSON Web Tokens of the form header.payload.signature and can check their HMAC
 * signatures. Decode splits the token and base64url-decodes the header and payload. When asked to
 * verify, it recomputes the signature over the first two parts with the key and compares it to the
 * third. ExpiredToken reads the payload through Decode without any signature check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.JWT
{
    public static class JsonWebToken
    {
        /// <summary>
        /// Maps each listed algorithm to a function of key and data that returns the HMAC; each
        /// call creates a new hasher and disposes of it.
        /// </summary>
        private static readonly Dictionary<JwtHashAlgorithm, Func<byte[], byte[], byte[]>> HashAlgorithms =
            new Dictionary<JwtHashAlgorithm, Func<byte[], byte[], byte[]>>
            {
                { JwtHashAlgorithm.HS256, (key, value) => { using (var sha = new HMACSHA256(key)) { return sha.ComputeHash(value); } } },
                { JwtHashAlgorithm.HS384, (key, value) => { using (var sha = new HMACSHA384(key)) { return sha.ComputeHash(value); } } },
                { JwtHashAlgorithm.HS512, (key, value) => { using (var sha = new HMACSHA512(key)) { return sha.ComputeHash(value); } } }
            };

        /// <summary>
        /// True when the token carries an "exp" claim that lies in the past.
        /// </summary>
        public static bool ExpiredToken(string jwt)
        {
            // A null key with verify false is what lets the payload be read without a key.
            var payload = JObject.Parse(Decode(jwt, null, false));
            var exp = payload["exp"];
            if (exp == null || exp.Type == JTokenType.Null)
            {
                // A token with no exp claim, or with a null one, never counts as expired.
                return false;
            }

            var expires = DateTimeOffset.FromUnixTimeSeconds(exp.Value<long>());
            // An exp at or before the current instant gives true.
            return expires <= DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Returns the JSON of the token's payload; when verify is set the signature is checked with the key.
        /// </summary>
        public static string Decode(string token, string key, bool verify)
        {
            var parts = token.Split('.');
            if (parts.Length != 3)
            {
                throw new ArgumentException("Token must consist of 3 delimited by dot parts");
            }

            var header = JObject.Parse(Encoding.UTF8.GetString(Base64UrlDecode(parts[0])));
            var payloadJson = Encoding.UTF8.GetString(Base64UrlDecode(parts[1]));

            if (verify)
            {
                // The header's alg value must match a JwtHashAlgorithm name, or Enum.Parse throws;
                // the key is used as its UTF-8 bytes.
                var algorithm = (JwtHashAlgorithm)Enum.Parse(typeof(JwtHashAlgorithm), (string)header["alg"]);
                var bytesToSign = Encoding.UTF8.GetBytes(parts[0] + "." + parts[1]);
                var signature = HashAlgorithms[algorithm](Encoding.UTF8.GetBytes(key), bytesToSign);

                if (!signature.SequenceEqual(Base64UrlDecode(parts[2])))
                {
                    throw new ArgumentException("Invalid signature");
                }
            }

            return payloadJson;
        }

        private static byte[] Base64UrlDecode(string input)
        {
            var output = input.Replace('-', '+').Replace('_', '/');
            // Restores the padding that base64url drops: a length of 22 (22 % 4 = 2) gets "==" and
            // 23 gets "=". A multiple of 4 needs none, and a remainder of 1 is passed on unchanged
            // to Convert.
            switch (output.Length % 4)
            {
                case 2: output += "=="; break;
                case 3: output += "="; break;
            }

            return Convert.FromBase64String(output);
        }
    }
}

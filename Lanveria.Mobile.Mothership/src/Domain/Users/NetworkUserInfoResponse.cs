/*
 * The Json.NET shape of a reply about one network user. Its payload holds the profile and the
 * encryption public key with its version, which NetworkUser.HandleNetworkUserInfo copies field by
 * field. NetworkUsersInfoResponse reuses the same nested payload type.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Newtonsoft.Json;

namespace Lanveria.Mobile.Mothership.Domain.Users
{
    public class NetworkUserInfoResponse : ResponseMessageBase
    {
        [JsonProperty("payload")]
        public NetworkUserInfoResponseContent Content { get; set; }

        public class NetworkUserInfoResponseContent
        {
            [JsonProperty("net_id")]
            public string NetworkId { get; set; }

            [JsonProperty("user_id")]
            public string UserId { get; set; }

            /// <summary>
            /// The server key is first_names and the last name arrives as surname, so the JSON keys
            /// do not mirror the property names.
            /// </summary>
            [JsonProperty("first_names")]
            public string FirstName { get; set; }

            [JsonProperty("surname")]
            public string LastName { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("job_title")]
            public string JobTitle { get; set; }

            [JsonProperty("speciality")]
            public string Speciality { get; set; }

            [JsonProperty("user_enc_public_key")]
            public string PublicKey { get; set; }

            [JsonProperty("user_enc_public_key_ver")]
            public string PublicKeyVersion { get; set; }
        }
    }
}

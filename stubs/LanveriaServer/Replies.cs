using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.JWT;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.Upgrade;
using static Lanveria.Mobile.Mothership.Domain.Security.AuthenticationResponseMessage;
using static Lanveria.Mobile.Mothership.Domain.Security.AuthenticationResponseMessage.AuthenticationResponseContent;

namespace Lanveria.Server
{
    /// <summary>
    /// Builds replies with the app's own message classes and envelope, signs and checks the JWTs.
    /// </summary>
    public static class Replies
    {
        public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>The envelope of a plain reply, as the app's DecodeMessage reads it.</summary>
        public static string Ok<T>(T message) where T : ResponseMessageBase
        {
            message.ResponseSuccess = true;
            message.TimeStamp = Now;
            return message.EncodeMessage();
        }

        /// <summary>A failure the app maps by its code: "error" and "errors" both carry it.</summary>
        public static string Error(string code) => new ResponseMessageBase
        {
            ResponseSuccess = false,
            Error = code,
            Errors = new[] { new ResponseMessageBase.ResponseMessageError { Code = code, Error = code } },
            TimeStamp = Now
        }.EncodeMessage();

        /// <summary>
        /// A reply whose payload is encrypted for one user, as DecodeEncryptedMessage and
        /// DecodeArrayOfEncryptedMessages read it: a fresh symmetric key encrypts the payload and
        /// the user's public key (their "user" channel key on the network) encrypts that key.
        /// </summary>
        public static string Encrypted<T>(T message, string publicKey) where T : ResponseMessageBase
        {
            var symmetricKey = LanveriaSymmetricEncryption.GenerateAesKey();
            message.ResponseSuccess = true;
            message.TimeStamp = Now;
            message.PayloadEncKey = LanveriaEncryption.Encrypt(symmetricKey, EncryptionKey.FromRsaKeys(null, publicKey).Serialize());
            // the app's envelope with the cipher of the version (version 1: CTR, which LanveriaEncryption.Encrypt does not take)
            var payloadKey = EncryptionKey.FromSymmetricKey(symmetricKey, message.Version);
            return JsonConvert.SerializeObject(message, new LanveriaEnvelopeJsonConverter(input => LanveriaSymmetricEncryption.EncryptString(input, payloadKey), null));
        }

        public static string Array(params string[] encodedMessages) => "[" + string.Join(",", encodedMessages) + "]";

        public static string Jwt(string secret, object claims)
        {
            string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var head = B64(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}")) + "." + B64(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(claims)));
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                return head + "." + B64(hmac.ComputeHash(Encoding.UTF8.GetBytes(head)));
            }
        }

        /// <summary>The claims of a token this server signed and that has not expired, else null.</summary>
        public static JObject ReadJwt(string secret, string token)
        {
            try
            {
                var claims = JObject.Parse(JsonWebToken.Decode(token, secret, true));
                return JsonWebToken.ExpiredToken(token) ? null : claims;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string ApiToken(State state, State.User user) =>
            Jwt(state.JwtSecret, new { user_id = user.Id, scope = "api", exp = Now + 90 * 24 * 3600 }); // the app renews it 30 days before it expires

        /// <summary>What a login answers: the token, the user, the PubNub keys, the networks and the user's channels.</summary>
        public static AuthenticationResponseMessage Authentication(State state, State.User user)
        {
            return new AuthenticationResponseMessage
            {
                MessageType = "auth",
                Content = new AuthenticationResponseContent
                {
                    MinVersion = (string)JObject.Parse(System.IO.File.ReadAllText(state.SeedPath))["min_version"] ?? UpgradeManager.CurrentPlatformNumber.ToString(),
                    AvailableVersion = UpgradeManager.CurrentPlatformNumber.ToString(),
                    ApiToken = ApiToken(state, user),
                    FirstName = user.FirstNames,
                    LastName = user.Surname,
                    UserId = user.Id,
                    DatabaseKey = user.DatabaseKey,
                    ChannelGroupId = "cg." + user.Id,
                    PubNubPublishToken = "pub-lanveria",
                    PubNubSubscriptionToken = "sub-lanveria",
                    Networks = user.Memberships.Select(m => new AuthenticationNetwork
                    {
                        NetworkId = m.NetworkId,
                        NetworkName = state.NetworkById(m.NetworkId).Name,
                        NetworkAccessToken = m.AccessToken,
                        NetworkServerPublicKey = state.NetworkById(m.NetworkId).ServerKeys.Public,
                        NetPermissions = m.Permissions,
                        BrandingRevision = state.NetworkById(m.NetworkId).BrandingRevision,
                        GroupDeliveryReportLimit = 50,
                        PreviewFeatures = state.NetworkById(m.NetworkId).PreviewFeatures.ToList()
                    }).ToArray(),
                    Channels = user.Memberships.SelectMany(m => new[]
                    {
                        Channel(m.UserChannelId, "user", m.UserChannelKeys, m.NetworkId),
                        Channel(m.SyncChannelId, "sync", m.SyncChannelKeys, m.NetworkId)
                    }).ToArray(),
                    ChannelGroups = new[] { "cg." + user.Id }
                }
            };
        }

        private static AuthenticationResponseChannel Channel(string id, string name, State.KeyPair keys, string networkId) => new AuthenticationResponseChannel
        {
            ChannelId = id, ChannelName = name, PublicKey = keys.Public, PrivateKey = keys.Private, ChannelEncryptionKeyVersion = "1", NetworkId = networkId
        };

        /// <summary>The hash auth.hash answers: MD5 of the login payload without its api_token, as the app computes it.</summary>
        public static string AuthenticationHash(string encodedAuthentication)
        {
            var payload = encodedAuthentication.GetPayload();
            var withoutToken = new Regex("\"api_token\":\"[^\"]*\",").Replace(payload, "");
            return Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(withoutToken)));
        }
    }
}

/*
 * Gives message objects and raw JSON strings helpers to encode and decode envelopes, with or
 * without payload encryption, and to read single envelope fields without a full decode. Each
 * encode or decode call builds a fresh LanveriaEnvelopeJsonConverter that holds
 * LanveriaEncryption.Encrypt or Decrypt closed over the given key. For arrays of encrypted
 * envelopes, each element's own payload key is first unwrapped with a shared key, and that key
 * then decrypts the element's payload.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Protocol
{
    public static class LanveriaMessageExtensions
    {
        public static string EncodeMessage<T>(this T message)
        {
            return JsonConvert.SerializeObject(message, new LanveriaEnvelopeJsonConverter(null, null));
        }

        public static string EncodeMessageWithEncryption<T>(this T message, string encryptionKey)
        {
            return JsonConvert.SerializeObject(message, new LanveriaEnvelopeJsonConverter(input => LanveriaEncryption.Encrypt(input, encryptionKey), null));
        }

        public static T DecodeMessage<T>(this string message)
        {
            return (T)JsonConvert.DeserializeObject(message, typeof(T), new LanveriaEnvelopeJsonConverter(null, null));
        }

        /// <summary>
        /// Each array element is turned back into a JSON string and decoded on its own, so the list
        /// keeps the array order. An empty array yields an empty list.
        /// </summary>
        public static List<T> DecodeArrayOfMessages<T>(this string message)
        {
            var jarray = JArray.Parse(message);
            return jarray.Select(jtoken => DecodeMessage<T>(jtoken.ToString())).ToList();
        }

        public static Type GetMessageType(this string message)
        {
            // A missing m_type throws. An m_type that is not in LanveriaMessageTypeMapping returns
            // null, because the string indexer falls back to null.
            var o = JObject.Parse(message);
            var sMessageType = o["m_type"].ToString();
            return LanveriaMessageTypeMapping.Mapping[sMessageType];
        }

        public static string GetPayloadKey(this string message)
        {
            var o = JObject.Parse(message);
            // The getters further down return null for an absent property, but this one and
            // GetPayload throw when the property is missing.
            return o["payload_enc_key"].ToString();
        }

        public static string GetPayload(this string message)
        {
            var o = JObject.Parse(message);
            // Formatting.None gives compact JSON for an object payload and the plain text for a
            // string payload.
            return o["payload"].ToString(Formatting.None);
        }

        public static string GetSenderId(this string message)
        {
            var o = JObject.Parse(message);
            return o.GetValue("sender_id")?.ToString();
        }

        public static string GetMessageId(this string message)
        {
            var o = JObject.Parse(message);
            return o.GetValue("mid")?.ToString();
        }

        public static string GetIsEncrypted(this string message)
        {
            var o = JObject.Parse(message);
            return o.GetValue("is_enc")?.ToString();
        }

        public static string GetVersion(this string message)
        {
            var o = JObject.Parse(message);
            return o.GetValue("version")?.ToString();
        }

        public static object DecodeEncryptedMessage(this string message, Type type, string encryptionKey)
        {
            return JsonConvert.DeserializeObject(message, type, new LanveriaEnvelopeJsonConverter(null, input => LanveriaEncryption.Decrypt(input, encryptionKey)));
        }

        public static object DecodeMessage(this string message, Type type)
        {
            return JsonConvert.DeserializeObject(message, type, new LanveriaEnvelopeJsonConverter(null, null));
        }

        public static T DecodeEncryptedMessage<T>(this string message, string encryptionKey)
        {
            return (T)JsonConvert.DeserializeObject(message, typeof(T), new LanveriaEnvelopeJsonConverter(null, input => LanveriaEncryption.Decrypt(input, encryptionKey)));
        }

        public static List<T> DecodeArrayOfEncryptedMessages<T>(this string message, string keyToDecryptPayloadEncryptionKey)
        {
            var jarray = JArray.Parse(message);
            // Decryption has two stages. The element's payload_enc_key is unwrapped with
            // keyToDecryptPayloadEncryptionKey, and the resulting serialized key then decrypts
            // that element's payload. A failure on any element aborts the whole list.
            return jarray.Select(jtoken => DecodeEncryptedMessage<T>(jtoken.ToString(), GetPayloadEncryptionKeyFromMessage(jtoken.ToString(), keyToDecryptPayloadEncryptionKey))).ToList();
        }

        public static string GetPayloadEncryptionKeyFromMessage(this string message, string encryptionKey)
        {
            try
            {
                // The unwrapped payload key and the envelope's version together build the
                // EncryptionKey, and its serialized form is the key the decrypt step takes.
                var sPayloadKey = LanveriaEncryption.Decrypt(message.GetPayloadKey(), encryptionKey);
                var sVersion = message.GetVersion();
                // We're good for the payload message to be decrypted...
                return EncryptionKey.FromSymmetricKey(sPayloadKey, sVersion).Serialize();
            }
            catch (System.Exception e)
            {
                LogManager.Error(e.Message, e);
                // A bare throw rethrows after logging and keeps the original stack trace.
                throw;
            }
        }
    }
}

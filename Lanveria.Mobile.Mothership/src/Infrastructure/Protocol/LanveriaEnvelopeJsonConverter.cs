/*
 * Wraps a whole message envelope during JSON conversion so that only its "payload" property goes
 * through the supplied encrypt or decrypt function. Every other property passes through unchanged.
 * Either function may be null, and a null function skips that step.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Protocol
{
    /// <summary>
    /// CanConvert accepts every type, so the converter handles the root object. Inner conversion
    /// uses JObject.FromObject and ToObject without this converter, which keeps the converter from
    /// calling itself again.
    /// </summary>
    public class LanveriaEnvelopeJsonConverter : JsonConverter
    {
        private readonly Func<string, string> _encryptPayload;

        private readonly Func<string, string> _decryptPayload;

        public LanveriaEnvelopeJsonConverter(Func<string, string> encryptPayload, Func<string, string> decryptPayload)
        {
            _encryptPayload = encryptPayload;
            _decryptPayload = decryptPayload;
        }

        public override void WriteJson(JsonWriter writer, Object value, JsonSerializer serializer)
        {
            var o = JObject.FromObject(value);

            if (_encryptPayload != null)
            {
                // The payload must be present. Its JSON text, or its raw value when it is a
                // string, becomes the plaintext for the encrypt function, and the result replaces
                // it as a string property.
                string sPayload = o["payload"].ToString();
                sPayload = _encryptPayload(sPayload);
                o.Remove("payload");
                o.Add(new JProperty("payload", sPayload));   
            }
            
            string sSerializedValue = JsonConvert.SerializeObject(o);

            writer.WriteRaw(sSerializedValue);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var j = JObject.Load(reader);
            
            if (_decryptPayload != null)
            {
                string sPayload = j["payload"].ToString();
                sPayload = _decryptPayload(sPayload);
                j.Remove("payload");
                // The decrypted text must be a JSON object, because JObject.Parse rejects anything
                // else.
                JObject jPayload = JObject.Parse(sPayload);
                j.Add(new JProperty("payload", jPayload));
            }
            
            return j.ToObject(objectType);
        }

        public override bool CanConvert(Type objectType)
        {
            return true;
        }
    }
}

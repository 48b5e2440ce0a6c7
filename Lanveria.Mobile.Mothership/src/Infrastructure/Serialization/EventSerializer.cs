/*
 * Turns events into JSON text and back with Json.NET. Deserialize resolves the target class from
 * its name through Type.GetType, so the stored name must be one that method can find.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Serialization
{
    public class EventSerializer : ISerializer
    {
        public string Serialize(object @event)
        {
            return JsonConvert.SerializeObject(@event);
        }

        public object Deserialize(string type, string @event)
        {
            return JsonConvert.DeserializeObject(@event, Type.GetType(type));
        }
    }
}

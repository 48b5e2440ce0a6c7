/*
 * Serializes objects to strings and back; Deserialize also needs a type string.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Serialization
{
    public interface ISerializer
    {
        string Serialize(object @event);

        object Deserialize(string type, string @event);
    }
}

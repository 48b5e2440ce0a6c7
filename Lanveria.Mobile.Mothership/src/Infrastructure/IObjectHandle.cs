/*
 * Exposes a read-only string handle for an object.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public interface IObjectHandle
    {
        string ObjectHandle { get; }
    }
}

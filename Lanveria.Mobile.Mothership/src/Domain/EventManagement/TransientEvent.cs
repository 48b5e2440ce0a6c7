/*
 * An empty abstract base type that declares no members for subclasses to implement.
 */
namespace Lanveria.Mobile.Mothership.Domain.EventManagement
{
    public abstract class TransientEvent
    {
    }
}

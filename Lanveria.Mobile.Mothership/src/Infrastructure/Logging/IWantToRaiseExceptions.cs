/*
 * Empty interface; implementing it only adds a type marker.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public interface IWantToRaiseExceptions
    {
    }
}

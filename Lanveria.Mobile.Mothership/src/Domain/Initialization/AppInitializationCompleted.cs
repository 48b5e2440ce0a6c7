/*
 * Event type with no data, signalling that app initialization has completed.
 */
namespace Lanveria.Mobile.Mothership.Domain.Initialization
{
    public class AppInitializationCompleted
    {
        public AppInitializationCompleted()
        {
        }
    }
}

/*
 * Start/Stop lifecycle shared by services such as EventBus and UserInterfaceState.
 */
namespace Lanveria.Mobile.Mothership.Application
{
    public interface SystemService
    {
        void Start();

        void Stop();
    }
}

/*
 * Internal connection states, visible only within this assembly, numbered 0 to 2.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    enum CommunicationStates
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2
    }
}

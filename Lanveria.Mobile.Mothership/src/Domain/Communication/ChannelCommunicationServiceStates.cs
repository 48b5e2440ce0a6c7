/*
 * Channel service connection states, implicitly numbered from 0 for Disconnected to 2 for
 * Connected.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum ChannelCommunicationServiceStates
    {
        Disconnected,
        Connecting,
        Connected
    }
}

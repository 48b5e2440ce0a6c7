/*
 * Two internet connection states; Disconnected is 0 and is therefore the default.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum InternetConnectionStates
    {
        Disconnected,
        Connected
    }
}

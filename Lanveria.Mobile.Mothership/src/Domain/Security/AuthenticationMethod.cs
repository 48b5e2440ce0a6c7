/*
 * Authentication methods numbered 1 to 4; the default value 0 names none of them.
 */
namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public enum AuthenticationMethod
    {
        Automatic = 1,

        PinEntry = 2,

        None = 3,

        Break = 4
    }
}

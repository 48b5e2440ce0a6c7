/*
 * Device OS kinds numbered from 1, so the default value 0 names none of them.
 */
namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public enum DeviceOsType
    {
        iOS = 1,
        Android = 2,
        UWP = 3,
    }
}

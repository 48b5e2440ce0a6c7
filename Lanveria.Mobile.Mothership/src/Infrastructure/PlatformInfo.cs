/*
 * Declares platform information getters, each returning a string.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure
{
    public interface PlatformInfo
    {
        string GetPlatformType();
        string GetPlatformVersion();
        string GetPlatformDetails();
        string GetPlatformDeviceInformation();
        string GetAppMetaInformation();
    }
}

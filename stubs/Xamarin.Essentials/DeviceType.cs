// Stand-in for Xamarin.Essentials' DeviceType: a physical device or an emulator.
namespace Xamarin.Essentials
{
    public enum DeviceType
    {
        Unknown = 0,
        Physical = 1,
        Virtual = 2
    }
}

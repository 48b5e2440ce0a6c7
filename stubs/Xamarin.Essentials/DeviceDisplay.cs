// Stand-in for Xamarin.Essentials' DeviceDisplay: the test phone's screen, 1080 x 1920 pixels at density 3 (360 x 640 units).
namespace Xamarin.Essentials
{
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3);
    }
}

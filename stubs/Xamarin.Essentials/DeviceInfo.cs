// Stand-in for Xamarin.Essentials' DeviceInfo: answers as one fixed test phone (Android 10).
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Every value here is fixed, where the library reads the running device.
        /// </summary>
        public static string Model => "LV-Test-1";

        public static string Manufacturer => "Lanveria Test";

        public static string Name => "Lanveria test phone";

        public static string VersionString => "10";

        public static Version Version => new Version(10, 0);

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;

        public static DeviceType DeviceType => DeviceType.Virtual;
    }
}

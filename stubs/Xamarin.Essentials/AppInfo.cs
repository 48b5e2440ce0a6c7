// Stand-in for Xamarin.Essentials' AppInfo: the installed app's name and version, and its settings page.
using System;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string Name => "Lanveria";

        public static string VersionString => "1.0.0";

        public static void ShowSettingsUI()
        {
            Console.WriteLine($"[settings] app settings: {Name}");
        }
    }
}

// Stand-in for Xamarin.Essentials' Launcher: prints the address the phone would hand to another app.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine($"[launch] uri: {uri}");
            return Task.CompletedTask;
        }
    }
}

// Stand-in for Xamarin.Essentials' Browser: prints the address the phone's browser would open.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[browser] url: {uri}");
            return Task.CompletedTask;
        }
    }
}

// Stand-in for Xamarin.Essentials' PhoneDialer: prints the number the phone's dialer would open.
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Console.WriteLine($"[dial] number: {number}");
        }
    }
}

// Stand-in for Xamarin.Essentials' Clipboard: prints the text the phone's clipboard would hold.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        public static Task SetTextAsync(string text)
        {
            Console.WriteLine($"[clipboard] text: {text}");
            return Task.CompletedTask;
        }
    }
}

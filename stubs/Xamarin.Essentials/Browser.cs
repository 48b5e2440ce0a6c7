// Stand-in for Xamarin.Essentials' Browser: prints the address the phone's browser would open, and keeps it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        private static readonly List<string> _opened = new List<string>();

        /// <summary>Addresses the browser opened, in order.</summary>
        public static IReadOnlyList<string> Opened
        {
            get { lock (_opened) { return _opened.ToArray(); } }
        }

        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[browser] url: {uri}");
            lock (_opened)
            {
                _opened.Add(uri);
            }
            return Task.CompletedTask;
        }
    }
}

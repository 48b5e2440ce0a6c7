// Stand-in for Plugin.LatestVersion's CrossLatestVersion: the installed app is the store's latest.
using System;
using System.Threading.Tasks;
using Plugin.LatestVersion.Abstractions;

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        private static readonly ILatestVersion _current = new StoreLatestVersion();

        public static ILatestVersion Current => _current;

        private class StoreLatestVersion : ILatestVersion
        {
            public Task<bool> IsUsingLatestVersion()
            {
                // Always true in this stub; the plugin compares against the store's listing.
                return Task.FromResult(true);
            }

            public Task OpenAppInStore()
            {
                Console.WriteLine("[store] open app page");
                return Task.CompletedTask;
            }
        }
    }
}

// Stand-in for Plugin.LatestVersion's ILatestVersion: the app-store version check.
using System.Threading.Tasks;

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        Task<bool> IsUsingLatestVersion();

        Task OpenAppInStore();
    }
}

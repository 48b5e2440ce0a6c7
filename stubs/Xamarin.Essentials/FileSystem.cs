// Stand-in for Xamarin.Essentials' FileSystem: the app's cache folder under $HOME/.lanveria/.
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory
        {
            get
            {
                var path = Path.Combine(PhoneHome.Directory, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}

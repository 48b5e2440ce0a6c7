// Stand-in for Xamarin.Essentials' ShareFile: a file offered to the phone's share sheet.
namespace Xamarin.Essentials
{
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}

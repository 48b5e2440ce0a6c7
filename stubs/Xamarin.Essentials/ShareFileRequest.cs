// Stand-in for Xamarin.Essentials' ShareFileRequest: what the share sheet is asked to share.
namespace Xamarin.Essentials
{
    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }
}

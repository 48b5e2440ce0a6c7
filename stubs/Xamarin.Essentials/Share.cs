// Stand-in for Xamarin.Essentials' Share: prints the file the phone's share sheet would offer.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine($"[share] title: {request.Title} file: {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }
}

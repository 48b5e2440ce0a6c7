// Stand-in for Plugin.Media's platform implementation: takes photos from CrossMedia.Queued; an empty queue means the user cancelled.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    internal class QueuedMedia : IMedia
    {
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(Next("camera"));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(Next("gallery"));
        }

        // Hands back every queued photo up to the picker's limit; null when none is queued.
        public Task<List<MediaFile>> PickPhotosAsync(PickMediaOptions options = null, MultiPickerOptions pickerOptions = null)
        {
            var limit = pickerOptions?.MaximumImagesCount ?? int.MaxValue;
            var files = new List<MediaFile>();
            while (files.Count < limit && CrossMedia.Queued.TryDequeue(out var path))
            {
                Console.WriteLine($"[gallery] picked: {path}");
                files.Add(new MediaFile(path));
            }

            return Task.FromResult(files.Count > 0 ? files : null);
        }

        private static MediaFile Next(string source)
        {
            if (!CrossMedia.Queued.TryDequeue(out var path))
            {
                Console.WriteLine($"[{source}] cancelled");
                return null;
            }

            Console.WriteLine($"[{source}] picked: {path}");
            return new MediaFile(path);
        }
    }
}

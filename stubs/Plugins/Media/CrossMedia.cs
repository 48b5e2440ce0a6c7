// Stand-in for Plugin.Media's CrossMedia: the phone's camera and gallery hand back the files queued for them.
using System.Collections.Concurrent;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        private static readonly IMedia _current = new QueuedMedia();

        // Paths of the photos the user will take or pick next, in order; a test or the device program fills it.
        public static ConcurrentQueue<string> Queued { get; } = new ConcurrentQueue<string>();

        public static IMedia Current => _current;
    }
}

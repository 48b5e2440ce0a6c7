// Stand-in for Plugin.StoreReview's CrossStoreReview: records each time the app asks for a review.
using System;
using System.Collections.Concurrent;
using Plugin.StoreReview.Abstractions;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        private static readonly IStoreReview _current = new RecordingStoreReview();

        // What the app asked the store for, in order: "review page <appId>" or "review".
        public static ConcurrentQueue<string> Asked { get; } = new ConcurrentQueue<string>();

        public static IStoreReview Current => _current;

        private class RecordingStoreReview : IStoreReview
        {
            public void OpenStoreReviewPage(string appId)
            {
                Asked.Enqueue($"review page {appId}");
                Console.WriteLine($"[store] review page: {appId}");
            }

            public void RequestReview()
            {
                Asked.Enqueue("review");
                Console.WriteLine("[store] review asked");
            }
        }
    }
}

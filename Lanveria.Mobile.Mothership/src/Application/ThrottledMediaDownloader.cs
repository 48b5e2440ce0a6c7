/*
 * Queues media download requests in one static list shared by every instance, and drains it on a
 * background task one request at a time. Download appends a request and starts
 * DownloadPendingMedia. An interlocked flag lets only one drain loop run, so any later start
 * returns at once while a loop is active. Each pass takes the oldest request and fetches its
 * thumbnail or content URL. It wraps the bytes with the item's encryption key, stores them as a
 * cached file, saves the item, and calls back every queued request for the same item and part.
 * Failed downloads stay queued until three attempts, after which the caller gets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using Sentry;

namespace Lanveria.Mobile.Mothership.Application
{
    public class ThrottledMediaDownloader
    {
        private readonly ApiClient _apiClient;
        private readonly SharedMediaRepository _mediaRepository;
        private readonly CachedFileRepository _cachedFileRepository;
        private readonly ChannelPublisherService _channelPublisherService;
        /// <summary>
        /// Static, so the queue, its lock and the in-progress flag are shared by all instances, and
        /// two downloaders still run a single drain loop between them.
        /// </summary>
        private static readonly List<MediaDownloadRequest> CurrentRequests = new List<MediaDownloadRequest>();
        private static readonly object CurrentRequestsSync = new object();
        /// <summary>
        /// 0 when no drain loop runs and 1 while one does; it is only changed through
        /// Interlocked.Exchange.
        /// </summary>
        private static int _downloadInProgress = 0;

        public ThrottledMediaDownloader(ApiClient apiClient, SharedMediaRepository mediaRepository,
            CachedFileRepository cachedFileRepository, ChannelPublisherService channelPublisherService)
        {
            _apiClient = apiClient;
            _mediaRepository = mediaRepository;
            _cachedFileRepository = cachedFileRepository;
            _channelPublisherService = channelPublisherService;
        }

        /// <summary>
        /// Returns right away: the request is queued under the lock, and the download and its
        /// callback run on a thread-pool task rather than on the calling thread.
        /// </summary>
        public void Download(MediaDownloadRequest request)
        {
            lock (CurrentRequestsSync)
            {
                CurrentRequests.Add(request);
            }

            Task.Run(DownloadPendingMedia);
        }

        public async Task DownloadPendingMedia()
        {
            var url = string.Empty;
            try
            {
                // Exchange sets the flag and returns its old value. 0 means this call owns the
                // loop; 1 means a running loop will reach the new request, so this call does
                // nothing.
                if (Interlocked.Exchange(ref _downloadInProgress, 1) == 0)
                {
                    try
                    {
                        while (CurrentRequests.Count > 0)
                        {
                            url = string.Empty;
                            MediaDownloadRequest request;
                            lock (CurrentRequestsSync)
                            {
                                // The head of the queue is handled first, and a request that fails
                                // stays at the head, so the next pass retries it.
                                request = CurrentRequests.First();
                                url = request.MediaPartRequested == MediaPart.Thumb
                                    ? request.SharedMediaItem.ThumbUrl
                                    : request.SharedMediaItem.ContentUrl;

                                //Filter out this item if it has been retried too many times or if the cancellation token has already been fired (caller cancelled the request)
                                if (request.Attempts >= 3 || request.CancellationToken.IsCancellationRequested)
                                {
                                    LogManager.Debug("Media download cancelled for media from " + url + ". Reason = " +
                                        (request.Attempts >= 3 ? "Failed 3 times" : "Cancelled"));
                                    // Removing the request before continue stops the loop from
                                    // picking the same head again.
                                    CurrentRequests.Remove(request);

                                    //Invoke the callback with no data if the media could not be successfully downloaded
                                    if(request.Attempts>=3)
                                        request.Callback.Invoke(null);
                                    
                                    continue;
                                }
                            }

                            // Counted outside the lock, before the attempt. A request starting at
                            // 0 gets attempts 1, 2 and 3, then the check above sees 3, drops it
                            // and calls back with null.
                            request.Attempts++;
                            try
                            {

                                LogManager.Debug("Downloading media from " + url);
                                EncryptedDataChunk retrievedMedia = null;
                                var metrics = Metrics.StartLocalRecording("Downloading " +
                                    ((request.MediaPartRequested == MediaPart.Thumb) ? "thumbnail" : "content"));

                                var encryptedMedia = await _apiClient.GetFileWithRetry(url);

                                // Integer division: 1,500 bytes logs as 1kb, and anything under
                                // 1,024 bytes logs as 0kb.
                                if (encryptedMedia != null && encryptedMedia.Length > 0)
                                    metrics.Stop($"Downloaded media of {encryptedMedia.Length / 1024}kb from {url}");
                                else
                                    metrics.Stop($"Media failed to download from {url}");


                                LogManager.Debug("Finished downloading, now saving media from " + url);
                                // A null result skips saving and callbacks, so the request stays
                                // queued with this attempt counted. An empty but non-null array
                                // still goes through saving.
                                if (encryptedMedia != null)
                                {
                                    retrievedMedia = EncryptedDataChunk.CreateFromEncryptedData(encryptedMedia,
                                        request.SharedMediaItem.EncryptionKey);
                                    // A thumbnail goes to ThumbLocalPath and any other part to
                                    // ContentLocalPath; the item is saved with the new path before
                                    // any callback runs.
                                    if (request.MediaPartRequested == MediaPart.Thumb)
                                    {
                                        request.SharedMediaItem.ThumbLocalPath = _cachedFileRepository.CreateLocalFile(
                                            retrievedMedia.EncryptedBytes,
                                            request.MediaPartRequested == default(MediaPart) ? "i" : "tn");
                                    }
                                    else
                                    {
                                        request.SharedMediaItem.ContentLocalPath = _cachedFileRepository.CreateLocalFile(
                                            retrievedMedia.EncryptedBytes,
                                            request.MediaPartRequested == default(MediaPart) ? "i" : "tn");
                                    }

                                    _mediaRepository.Save(request.SharedMediaItem);
                                    List<MediaDownloadRequest> requests;
                                    lock (CurrentRequestsSync)
                                    {
                                        // Takes every queued request for the same item id and
                                        // part, including the current one and any duplicates added
                                        // meanwhile, so one download answers them all and none is
                                        // fetched twice.
                                        requests = CurrentRequests
                                            .Where(n => n.SharedMediaItem.Id == request.SharedMediaItem.Id && n.MediaPartRequested == request.MediaPartRequested).ToList();
                                        CurrentRequests.RemoveAll(n => n.SharedMediaItem.Id == request.SharedMediaItem.Id && n.MediaPartRequested == request.MediaPartRequested);
                                    }

                                    // Callbacks run after the lock is released, so a slow callback
                                    // does not hold up Download calls on other threads.
                                    requests
                                        .Where(n =>
                                            !n.CancellationToken
                                                .IsCancellationRequested) //Skip callback if the caller already cancelled the request
                                        .ForEach(n => n.Callback?.Invoke(retrievedMedia));
                                    
                                    LogManager.Debug("Completed downloading media from " + url);
                                }
                            }
                            catch (Exception ex)
                            {
                                // An error in one request is logged and the loop goes on; the
                                // request stays queued with its attempt counted.
                                LogManager.Error(ex.Message, ex);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.Error(e.Message,e);
                    }
                    finally
                    {
                        // The flag is cleared before the recheck. Without it, a request queued
                        // after the loop's last Count check, while the flag was still 1, would
                        // wait for the next Download call.
                        Interlocked.Exchange(ref _downloadInProgress, 0);
                        lock (CurrentRequestsSync)
                        {
                            if (CurrentRequests.Count > 0)
                                _ = Task.Run(DownloadPendingMedia);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Only errors outside the inner handlers reach here; they are also reported to
                // Sentry.
                LogManager.Error(e.Message,e);
                SentrySdk.CaptureException(e);
            }
        }
    }
}

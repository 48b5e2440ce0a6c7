/*
 * Serves encrypted thumbnails and full media for shared-media records. It uses a locally cached
 * file when one can be read, and otherwise queues a request on the throttled downloader, which
 * delivers the result to the caller's callback. Records that report expired URLs first get new
 * URLs from a regenerate endpoint through the API client, and the updated record is saved. The
 * unencrypted variants wrap these retrievals and decrypt, retrying once with a key built from the
 * database key. The remaining methods delete cached files, recycle records the repository marks
 * for recycling along with their files and tags, and total cached file sizes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Communication;
using Lanveria.Mobile.Mothership.Domain.Media;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Encryption;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Application
{
    public class MediaService : SystemServiceBase
    {
        private readonly SharedMediaRepository _mediaRepository;
        private readonly CachedFileRepository _cachedFileRepository;
        private readonly SecurityContext _securityContext;
        private readonly EventBus _eventBus;
        private readonly ThrottledMediaDownloader _throttledMediaDownloader;
        private readonly TaggedMediaRepository _taggedMediaRepository;
        private readonly ApiClient _apiClient;
        /// <summary>
        /// Static 0/1 flag shared by every MediaService instance; RecycleImagesAsync swaps it with
        /// Interlocked.Exchange so only one recycle pass runs at a time across all of them.
        /// </summary>
        private static int _recycleInProgress;

        public MediaService(
            EventBus eventBus,
            SharedMediaRepository mediaRepository,
            CachedFileRepository cachedFileRepository,
            SecurityContext securityContext,
            ThrottledMediaDownloader throttledMediaDownloader,
            TaggedMediaRepository taggedMediaRepository,
            ApiClient apiClient)
        {
            _eventBus = eventBus;
            _throttledMediaDownloader = throttledMediaDownloader;
            _taggedMediaRepository = taggedMediaRepository;
            _mediaRepository = mediaRepository;
            _cachedFileRepository = cachedFileRepository;
            _securityContext = securityContext;
            _apiClient = apiClient;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its exceptions; the result
        /// arrives only through callback. It receives null for a missing record, no thumbnail or a
        /// failed URL refresh; otherwise it gets a chunk built from the cached file, or whatever
        /// the throttled downloader later passes it.
        /// </summary>
        public async void RetrieveThumb(
            int sharedMediaId,
            Action<EncryptedDataChunk> callback,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var sharedMedia = _mediaRepository.Get(sharedMediaId);
                // A missing record, or one flagged as having no thumbnail content, ends here with
                // null before any cache or network access.
                if (sharedMedia == null || !sharedMedia.HasThumbContent)
                {
                    callback?.Invoke(null);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(sharedMedia.ThumbLocalPath))
                {
                    // The cached bytes are wrapped together with the record's key, so decryption
                    // is left to the receiver; a null read falls through to the remote path below.
                    var content = _cachedFileRepository.RetrieveLocalFile(sharedMedia.ThumbLocalPath);
                    if (content != null)
                    {
                        callback?.Invoke(EncryptedDataChunk.CreateFromEncryptedData(content, sharedMedia.EncryptionKey));
                        return;
                    }
                }

                // Without a remote thumbnail URL there is nothing to download, so the caller gets
                // null.
                if (string.IsNullOrWhiteSpace(sharedMedia.ThumbUrl))
                {
                    callback?.Invoke(null);
                    return;
                }

                // Only records reporting expired URLs are refreshed; if the refresh returns null,
                // the download below still proceeds with the old URLs.
                if (sharedMedia.HasExpiredUrls())
                {
                    try
                    {
                        Uri thumbUri = null;
                        Uri partialUriContent = null;
                        Uri fullyQualifiedContentUri = null;
                        string[] uriParameters = null;

                        LogManager.Debug("Found Expired Media " + sharedMedia.ThumbUrl);

                        if (string.IsNullOrEmpty(sharedMedia.ThumbUrl))
                        {
                            thumbUri = new Uri(sharedMedia.ContentUrl);
                            fullyQualifiedContentUri = new Uri(sharedMedia.ContentUrl);
                            partialUriContent = new Uri(sharedMedia.ContentUrl);
                        }
                        else
                        {
                            thumbUri = new Uri(sharedMedia.ThumbUrl);
                            partialUriContent = new Uri(sharedMedia.ContentUrl);
                            fullyQualifiedContentUri = new Uri(sharedMedia.ContentUrl);
                        }

                        if (string.IsNullOrEmpty(sharedMedia.ContentUrl))
                        {
                            LogManager.Error("No ContentUrl for shared media " + sharedMedia.ThumbUrl + " " +
                                             sharedMedia.Filename);
                        }

                        var absoluteUri = fullyQualifiedContentUri.AbsoluteUri.Replace(fullyQualifiedContentUri.Query, "");
                        // LocalPath of an absolute URI starts with '/', so the split yields an
                        // empty first element: the path /a/b/c/d gives ["", a, b, c, d], so org_id
                        // is a and contenttype is b.c.
                        uriParameters = fullyQualifiedContentUri.LocalPath.Split('/');
                        if (string.IsNullOrEmpty(uriParameters[0]))
                        {
                            var org_id = uriParameters[1];
                            var img_filename = uriParameters[2];
                            var imgtt = uriParameters[3];
                            // The discarded read still requires a fourth path segment; with fewer,
                            // indexing throws and the catch below reports null.
                            _ = uriParameters[4];

                            var contenttype = img_filename + "." + imgtt;

                            // Both URLs are sent with their query strings removed; each
                            // conditional falls back to the other URI when one is null.
                            var returnedUrls = await sharedMedia.RequestExpiredMediaUrls(_apiClient,
                              "https://api.mediahost.example/api/images.regenerate_url",
                          _securityContext.ApiToken,
                          org_id, contenttype,
                          thumbUri == null
                                             ? partialUriContent.AbsoluteUri.Replace(partialUriContent.Query, "")
                                             : thumbUri.AbsoluteUri.Replace(thumbUri.Query, ""),
                         partialUriContent == null
                                             ? thumbUri.AbsoluteUri.Replace(thumbUri.Query, "")
                                             : partialUriContent.AbsoluteUri.Replace(partialUriContent.Query, ""));
                            if (returnedUrls != null)
                            {
                                string ThumbReturnUrl = string.Empty;
                                string MediaReturnUrl = string.Empty;
                                if (!string.IsNullOrEmpty(sharedMedia.ThumbUrl))
                                {
                                    // First throws when the response holds no GET entry whose URL
                                    // contains img-tn, which the catch turns into a null callback
                                    // with nothing saved; the img-tn marker is what separates the
                                    // thumbnail URL from the content URL in the same response.
                                    ThumbReturnUrl =
                                   returnedUrls.Content.ImageUrls.First(n => n.HttpMethod == "get" && n.Url.Contains("img-tn")).Url;
                                    sharedMedia.UpdateExpiredThumbUrl(ThumbReturnUrl);
                                }

                                if (!string.IsNullOrEmpty(sharedMedia.ContentUrl))
                                {
                                    MediaReturnUrl =
                                  returnedUrls.Content.ImageUrls.First(n => n.HttpMethod == "get" && !n.Url.Contains("img-tn")).Url;

                                    sharedMedia.UpdateExpiredContentUrl(MediaReturnUrl);
                                }

                                //save for reuse
                                _mediaRepository.Save(sharedMedia);

                                if (!string.IsNullOrEmpty(sharedMedia.ThumbUrl))
                                    LogManager.Debug("Expired Media new Url : " + sharedMedia.ThumbUrl);

                                if (!string.IsNullOrEmpty(sharedMedia.ContentUrl))
                                    LogManager.Debug("Expired Media new Url : " + sharedMedia.ContentUrl);
                            }
                        }

                    }
                    catch (Exception exception)
                    {
                        // Any refresh failure ends here without a download: URI parsing, too few
                        // path segments, the remote call or a missing response entry.
                        LogManager.Error("Error on getting new url for Thumb " + sharedMedia.ThumbUrl, exception);
                        callback?.Invoke(null);
                        return;

                    }
                }

                // The request carries the callback and token; delivery is left to the throttled
                // downloader, so this method returns before any data arrives.
                _throttledMediaDownloader.Download(new MediaDownloadRequest(MediaPart.Thumb, sharedMedia, callback, cancellationToken));
            }
            catch (Exception ex)
            {
                // An exception escaping an async void method is raised on the synchronization
                // context, so everything is caught and logged here, then the callback gets null,
                // and a throw from it is caught as well. A callback that threw while handling a
                // delivered chunk is therefore called a second time, with null.
                LogManager.Error(ex.Message, ex);
                try
                {
                    callback?.Invoke(null);
                }
                catch (Exception callbackException)
                {
                    LogManager.Error(callbackException.Message, callbackException);
                }
            }
        }

        /// <summary>
        /// Reads the Expires query parameter as a Unix timestamp and compares it with the current
        /// time: Expires=1000 against a now of 2000 gives true. A missing URL or parameter gives
        /// false, as does a value Convert.ToInt32 rejects, which also logs a warning.
        /// </summary>
        private bool CheckExpiredMedia(string thumbUrl)
        {
            var expired = false;

            if (string.IsNullOrEmpty(thumbUrl))
                return expired;

            var headers = UriHelper.DecodeQueryParameters(new Uri(thumbUrl));

            if (headers.ContainsKey("Expires"))
            {
                var expireDate = headers["Expires"];

                try
                {
                    var s3Timestamp = Convert.ToInt32(expireDate);
                    var now = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);

                    if (s3Timestamp < now)
                        expired = true;
                }
                catch (Exception exception)
                {
                    LogManager.Warning("Bad Expires parameter found for S3 file. " + exception.Message);
                }
            }

            return expired;
        }

        /// <summary>
        /// Same contract as RetrieveThumb, for the full content: async void, with the result only
        /// through callback, and null for a missing record, missing URL or failed URL refresh.
        /// </summary>
        public async void RetrieveMedia(
            int sharedMediaId,
            Action<EncryptedDataChunk> callback,
            CancellationToken cancellationToken = default)
        {
            try
            {
                var sharedMediaItem = _mediaRepository.Get(sharedMediaId);

                if (sharedMediaItem == null)
                {
                    callback?.Invoke(null);
                    return;
                }

                if (!string.IsNullOrWhiteSpace(sharedMediaItem.ContentLocalPath))
                {
                    var content = _cachedFileRepository.RetrieveLocalFile(sharedMediaItem.ContentLocalPath);

                    if (content != null)
                    {
                        // A zero-length cached file is deleted and the path cleared on the
                        // in-memory record so the code below downloads it again. This method
                        // persists the cleared path only if the URL refresh below saves the
                        // record.
                        if (content.Length == 0)
                        {
                            _cachedFileRepository.DeleteLocalFile(sharedMediaItem.ContentLocalPath);
                            sharedMediaItem.ContentLocalPath = string.Empty;
                        }
                        else
                        {
                            // If building the chunk or the callback throws, the cached file is
                            // discarded and execution falls through to a fresh download, so the
                            // callback can be called again after a failed first call.
                            try
                            {
                                callback?.Invoke(
                                    EncryptedDataChunk.CreateFromEncryptedData(content, sharedMediaItem.EncryptionKey));
                                return;
                            }
                            catch (Exception exception)
                            {
                                LogManager.Error(exception.Message, exception);
                                _cachedFileRepository.DeleteLocalFile(sharedMediaItem.ContentLocalPath);
                                sharedMediaItem.ContentLocalPath = string.Empty;
                            }
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(sharedMediaItem.ContentUrl))
                {
                    callback?.Invoke(null);
                    return;
                }

                // Refresh works as in RetrieveThumb; a null response still lets the download go
                // ahead with the old URLs.
                if (sharedMediaItem.HasExpiredUrls())
                {
                    try
                    {
                        LogManager.Debug("Found Expired Media " + sharedMediaItem.ContentUrl);
                        Uri thumbUri = null;
                        Uri partialUriContent = null;
                        Uri fullyQualifiedContentUri = null;
                        string[] uriParameters = null;

                        LogManager.Debug("Found Expired Media " + sharedMediaItem.ThumbUrl);


                        // Unlike RetrieveThumb, when a thumbnail URL exists it is the thumbnail
                        // path, not the content path, that is split into org id and content type
                        // below.
                        if (string.IsNullOrEmpty(sharedMediaItem.ThumbUrl))
                        {
                            partialUriContent = new Uri(sharedMediaItem.ContentUrl);
                            fullyQualifiedContentUri = new Uri(sharedMediaItem.ContentUrl);
                        }
                        else
                        {
                            thumbUri = new Uri(sharedMediaItem.ThumbUrl);
                            partialUriContent = new Uri(sharedMediaItem.ContentUrl);
                            fullyQualifiedContentUri = new Uri(sharedMediaItem.ThumbUrl);
                        }

                        if (string.IsNullOrEmpty(sharedMediaItem.ContentUrl))
                        {
                            LogManager.Error("No ContentUrl for shared media " + sharedMediaItem.ThumbUrl + " " +
                                             sharedMediaItem.Filename);
                        }

                        var absoluteUri = fullyQualifiedContentUri.AbsoluteUri.Replace(fullyQualifiedContentUri.Query, "");
                        uriParameters = fullyQualifiedContentUri.LocalPath.Split('/');
                        // As in RetrieveThumb, the path needs at least four segments after the
                        // leading slash, or the indexing throws and the catch reports null.
                        if (string.IsNullOrEmpty(uriParameters[0]))
                        {
                            var org_id = uriParameters[1];
                            var img_filename = uriParameters[2];
                            var imgtt = uriParameters[3];
                            _ = uriParameters[4];

                            var contenttype = img_filename + "." + imgtt;

                            // Same request as in RetrieveThumb: query-stripped thumbnail and
                            // content URLs, each falling back to the other when its URI is null.
                            var returnedUrls = await sharedMediaItem.RequestExpiredMediaUrls(_apiClient,
                                "https://api.mediahost.example/api/images.regenerate_url",
                            _securityContext.ApiToken,
                            org_id, contenttype,
                            thumbUri == null
                                               ? partialUriContent.AbsoluteUri.Replace(partialUriContent.Query, "")
                                               : thumbUri.AbsoluteUri.Replace(thumbUri.Query, ""),
                           partialUriContent == null
                                               ? thumbUri.AbsoluteUri.Replace(thumbUri.Query, "")
                                               : partialUriContent.AbsoluteUri.Replace(partialUriContent.Query, ""));

                            if (returnedUrls != null)
                            {
                                string ThumbReturnUrl = string.Empty;
                                string MediaReturnUrl = string.Empty;
                                if (!string.IsNullOrEmpty(sharedMediaItem.ThumbUrl))
                                {
                                    ThumbReturnUrl =
                                   returnedUrls.Content.ImageUrls.First(n => n.HttpMethod == "get" && n.Url.Contains("img-tn")).Url;
                                    sharedMediaItem.UpdateExpiredThumbUrl(ThumbReturnUrl);
                                }

                                if (!string.IsNullOrEmpty(sharedMediaItem.ContentUrl))
                                {
                                    // Takes the first GET URL without img-tn as the new content
                                    // URL; First throws if none is returned, which ends in the
                                    // null callback below.
                                    MediaReturnUrl =
                                  returnedUrls.Content.ImageUrls.First(n => n.HttpMethod == "get" && !n.Url.Contains("img-tn")).Url;
                                    sharedMediaItem.UpdateExpiredContentUrl(MediaReturnUrl);
                                }



                                //save for reuse
                                _mediaRepository.Save(sharedMediaItem);

                                if (!string.IsNullOrEmpty(sharedMediaItem.ThumbUrl))
                                    LogManager.Debug("Expired Media new Url : " + sharedMediaItem.ThumbUrl);

                                if (!string.IsNullOrEmpty(sharedMediaItem.ContentUrl))
                                    LogManager.Debug("Expired Media new Url : " + sharedMediaItem.ContentUrl);
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        LogManager.Error("Error on getting new url for Content " + sharedMediaItem.ContentUrl,
                            exception);
                        callback?.Invoke(null);
                        return;
                    }
                }

                // MediaPart.Content asks the downloader for the full media rather than the
                // thumbnail; the callback is invoked by the downloader, not here.
                _throttledMediaDownloader.Download(new MediaDownloadRequest(MediaPart.Content, sharedMediaItem, callback, cancellationToken));
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                try
                {
                    callback?.Invoke(null);
                }
                catch (Exception callbackException)
                {
                    LogManager.Error(callbackException.Message, callbackException);
                }
            }
        }

        /// <summary>
        /// Turns the chunk from RetrieveThumb into raw bytes. callback gets null when no chunk
        /// arrives and also when both decryption attempts fail.
        /// </summary>
        public void RetrieveUnencryptedThumb(int sharedMediaId, Action<byte[]> callback,
                CancellationToken cancellationToken = default)
        {
            RetrieveThumb(
                sharedMediaId,
                mediaItem =>
                {
                    byte[] content = null;
                    if (mediaItem == null)
                    {
                        callback?.Invoke(null);
                        return;
                    }

                    try
                    {
                        // UnencryptedBytes decrypts with the chunk's current key; a throw here
                        // triggers exactly one retry with a replacement key.
                        content = mediaItem.UnencryptedBytes;
                    }
                    catch (Exception ex)
                    {
                        // workaround to change the from old "LegacyEncryption" to "EncryptionWithSalt"
                        try
                        {
                            // The replacement key comes from the database key with
                            // MessageVersion.NotSpecified and is serialized into the chunk; if
                            // decryption still fails, the error is only logged and content stays
                            // null.
                            mediaItem.ChangeEncryptionKey(EncryptionKey
                                .FromSymmetricKey(_securityContext.DatabaseKey, MessageVersion.NotSpecified)
                                .Serialize());
                            content = mediaItem.UnencryptedBytes;
                        }
                        catch (Exception e)
                        {
                            LogManager.Error(e.Message, e);
                        }
                    }

                    callback?.Invoke(content);
                }, cancellationToken);
        }

        /// <summary>
        /// Content counterpart of RetrieveUnencryptedThumb with the same re-keying retry, but it
        /// takes no cancellation token, so RetrieveMedia runs with the default one.
        /// </summary>
        public void RetrieveUnencryptedMediaContent(int sharedMediaId, Action<byte[]> callback)
        {
            RetrieveMedia(
                sharedMediaId,
                media =>
                {
                    byte[] content = null;

                    if (media == null)
                    {
                        callback?.Invoke(null);
                        return;
                    }

                    try
                    {
                        content = media.UnencryptedBytes;
                    }
                    catch (Exception ex)
                    {
                        // workaround to change the from old "LegacyEncryption" to "EncryptionWithSalt"
                        try
                        {
                            // Same single re-keying retry as the thumbnail variant; a second
                            // failure leaves content null for the callback.
                            media.ChangeEncryptionKey(EncryptionKey
                                .FromSymmetricKey(_securityContext.DatabaseKey, MessageVersion.NotSpecified)
                                .Serialize());
                            content = media.UnencryptedBytes;
                        }
                        catch (Exception e)
                        {
                            LogManager.Error(e.Message, e);
                        }
                    }

                    callback?.Invoke(content);
                });

        }

        /// <summary>
        /// A null record does nothing. Clearing the content file saves the record and publishes
        /// MediaItemDeleted with its id. The thumbnail goes only when removeThumb is true; that
        /// saves again but publishes no event, so with both files removed the record is saved
        /// twice.
        /// </summary>
        public void DeleteCachedMediaFile(SharedMedia sharedMediaItem, bool removeThumb = false)
        {
            if (!string.IsNullOrEmpty(sharedMediaItem?.ContentLocalPath))
            {
                _cachedFileRepository.DeleteLocalFile(sharedMediaItem.ContentLocalPath);
                // The path is nulled before saving so the stored record no longer refers to the
                // deleted file.
                sharedMediaItem.ContentLocalPath = null;
                _mediaRepository.Save(sharedMediaItem);
                _eventBus.Publish(new MediaItemDeleted(sharedMediaItem.Id));
            }

            if (removeThumb && !string.IsNullOrEmpty(sharedMediaItem?.ThumbLocalPath))
            {
                _cachedFileRepository.DeleteLocalFile(sharedMediaItem.ThumbLocalPath);
                sharedMediaItem.ThumbLocalPath = null;
                _mediaRepository.Save(sharedMediaItem);
            }
        }

        /// <summary>
        /// keepThumbnail is the inverse of removeThumb, so by default only the content file is
        /// removed; if Get returns null, the other overload does nothing.
        /// </summary>
        public void DeleteCachedMediaFile(int sharedMediaId, bool keepThumbnail = true)
        {
            var sharedMedia = _mediaRepository.Get(sharedMediaId);
            DeleteCachedMediaFile(sharedMedia, !keepThumbnail);
        }

        /// <summary>
        /// True only when the id is among the records GetMediaToRecycle returns; the whole recycle
        /// set is fetched and searched for this one id.
        /// </summary>
        public bool CanRecycleMedia(int sharedMediaId)
        {
            var canRecycle = false;

            var sharedMedia = _mediaRepository.GetMediaToRecycle().Where(x => x.Id == sharedMediaId).FirstOrDefault();
            if (sharedMedia != null)
            {
                canRecycle = true;
            }

            return canRecycle;
        }

        /// <summary>
        /// Removes recyclable images and thumbnails with their cached files and tags
        /// </summary>
        public Task RecycleImagesAsync()
        {
            // Runs on the thread pool. Exchange returns the previous flag value, so only a caller
            // that finds 0 does the work; a concurrent call completes at once without waiting for
            // the running pass.
            return Task.Run(() =>
            {

                try
                {
                    if (Interlocked.Exchange(ref _recycleInProgress, 1) == 0)
                    {

                        try
                        {
                            // For each record, the cached content and thumbnail files go first,
                            // then its tags, then the record itself. An exception ends the loop,
                            // leaving the failing record and all later ones for the next run.
                            foreach (var medium in _mediaRepository.GetMediaToRecycle())
                            {
                                if (!string.IsNullOrEmpty(medium.ContentLocalPath))
                                {
                                    _cachedFileRepository.DeleteLocalFile(medium.ContentLocalPath);
                                }

                                if (!string.IsNullOrEmpty(medium.ThumbLocalPath))
                                {
                                    _cachedFileRepository.DeleteLocalFile(medium.ThumbLocalPath);
                                }

                                _taggedMediaRepository.DeleteAllTagsForItem(medium.Id);
                                _mediaRepository.Delete(medium.Id);

                                LogManager.Debug($"Delete sharedmedia {medium.Id} RecycleImagesAsync");
                            }
                        }
                        catch (Exception exception)
                        {
                            LogManager.Error(exception.Message, exception);
                        }
                        finally
                        {
                            // Reset in finally so that a failed pass does not block every later
                            // recycle.
                            Interlocked.Exchange(ref _recycleInProgress, 0);
                        }

                    }
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                }
            });
        }

        /// <summary>
        /// Sums GetFileSize over the content and thumbnail files of records the repository reports
        /// as locally cached, on the thread pool. Any exception is logged and the task completes
        /// with null instead of faulting, so callers must check for null.
        /// </summary>
        public Task<MediaSpaceUsed> Space()
        {
            return Task.Run(() =>
            {
                try
                {
                    long thumbSpace = 0;
                    long mediaSpace = 0;
                    foreach (var df in _mediaRepository.GetAllWithLocallyCachedFiles())
                    {
                        if (!string.IsNullOrEmpty(df.ContentLocalPath))
                        {
                            mediaSpace += _cachedFileRepository.GetFileSize(df.ContentLocalPath);
                        }

                        if (!string.IsNullOrEmpty(df.ThumbLocalPath))
                        {
                            thumbSpace += _cachedFileRepository.GetFileSize(df.ThumbLocalPath);
                        }
                    }

                    // Content total goes first and thumbnail total second, matching the
                    // constructor's parameter order.
                    return new MediaSpaceUsed(mediaSpace, thumbSpace);
                }
                catch (Exception ex)
                {
                    LogManager.Error(ex.Message, ex);
                }

                return null;

            });
        }
    }

    /// <summary>
    /// Immutable pair of totals produced by Space: summed GetFileSize values for content files and
    /// for thumbnail files.
    /// </summary>
    public class MediaSpaceUsed
    {
        public MediaSpaceUsed(long content, long thumbnails)
        {
            Content = content;
            Thumbnails = thumbnails;
        }

        public long Content { get; }
        public long Thumbnails { get; }
    }

    /// <summary>
    /// Unit of work handed to ThrottledMediaDownloader: which part of which record to fetch, the
    /// callback for the result, and the caller's cancellation token.
    /// </summary>
    public class MediaDownloadRequest
    {
        public MediaDownloadRequest(MediaPart mediaPartRequested, SharedMedia sharedMediaItem,
            Action<EncryptedDataChunk> callback, CancellationToken cancellationToken)
        {
            MediaPartRequested = mediaPartRequested;
            SharedMediaItem = sharedMediaItem;
            Callback = callback;
            CancellationToken = cancellationToken;
        }

        public MediaPart MediaPartRequested { get; }
        public SharedMedia SharedMediaItem { get; }
        public Action<EncryptedDataChunk> Callback { get; }
        /// <summary>
        /// Completed and Attempts are the only settable properties; nothing in this file sets them,
        /// so they start as false and 0.
        /// </summary>
        public bool Completed { get; set; }
        public int Attempts { get; set; }
        public CancellationToken CancellationToken { get; }
    }

}

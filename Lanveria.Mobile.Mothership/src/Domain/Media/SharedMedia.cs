/*
 * Holds one piece of shared media: its thumbnail and main content as remote URLs, local cache
 * paths or both, plus the key used to wrap fetched bytes. Factory methods build an instance either
 * from encrypted bytes written to the local cache or from remote URLs alone. Upload asks the
 * server for upload and download URLs, PUTs the thumbnail and then the content, and on success
 * stores the download URLs so IsUploaded turns true; it does not save the instance itself.
 * RetrieveThumb and RetrieveImage read the local copy first, and otherwise download it, cache it
 * and save the instance through the repository. HasExpiredUrls and the UpdateExpired setters let
 * callers find and replace URLs whose Expires query value has passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;

namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class SharedMedia
    {
        /// <summary>
        /// Builds an instance known only through local cache paths; ThumbUrl and ContentUrl stay
        /// null and Id stays 0, so IsUploaded is false unless MimeType is "text/strings".
        /// </summary>
        public static SharedMedia CreateFromLocal(string channelId, string thumbLocalPath, string contentLocalPath, string encryptionKey, string encryptionKeyVersion, string mimeType, string filename, int size, string caption)
        {
            return new SharedMedia { ThumbLocalPath = thumbLocalPath, ContentLocalPath = contentLocalPath, EncryptionKey = encryptionKey, EncryptionKeyVersion = encryptionKeyVersion, MimeType = mimeType, Filename = filename, Caption = caption};
        }

        /// <summary>
        /// Builds an instance known only by its remote URLs; both local paths stay null, so the
        /// first Retrieve call downloads and caches the bytes.
        /// </summary>
        public static SharedMedia CreateFromRemote(string channelId, string thumbUrl, string contentUrl, string encryptionKey, string encryptionKeyVersion, string mimeType, string filename, string caption)
        {
            return new SharedMedia { ThumbUrl = thumbUrl, ContentUrl = contentUrl, EncryptionKey = encryptionKey, EncryptionKeyVersion = encryptionKeyVersion, MimeType = mimeType, Filename = filename, Caption = caption};
        }

        private SharedMedia()
        {
        }

        /// <summary>
        /// Sets every field at once, including Id, which both factories leave at 0.
        /// </summary>
        public SharedMedia(int id, string thumbUrl, string contentUrl, string thumbLocalPath, string contentLocalPath, string encryptionKey, string encryptionKeyVersion, string mimeType, string filename, string caption)
        {
            Filename = filename;
            Caption = caption;
            Id = id;
            ThumbUrl = thumbUrl;
            ContentUrl = contentUrl;
            ThumbLocalPath = thumbLocalPath;
            ContentLocalPath = contentLocalPath;
            EncryptionKey = encryptionKey;
            EncryptionKeyVersion = encryptionKeyVersion;
            MimeType = mimeType;
        }

        public int Id { get; set; }

        /// <summary>
        /// ThumbUrl and ContentUrl change only through Upload and the two UpdateExpired methods.
        /// </summary>
        public string ThumbUrl { get; private set; }
        public string ContentUrl { get; private set; }
        public string ThumbLocalPath { get; set; }
        public string ContentLocalPath { get; set; }
        /// <summary>
        /// Passed with the fetched bytes to EncryptedDataChunk.CreateFromEncryptedData, and fixed
        /// once the instance is built.
        /// </summary>
        public string EncryptionKey { get; private set; }
        public string EncryptionKeyVersion { get; set; }
        public string MimeType { get; set; }
        public string Filename { get; set; }
        public string Caption { get; set; }

        public bool IsUploaded
        {
            get
            {
                // text does not have content data, so it's a 'sent' text by default
                if (MimeType == "text/strings")
                    return true;

                // The thumbnail counts only when one exists. For example, with ThumbLocalPath set,
                // ThumbUrl null and ContentUrl set, HasThumbContent is true and ThumbUrl is blank,
                // so the result is false until Upload fills ThumbUrl.
                return (!HasThumbContent || !string.IsNullOrWhiteSpace(ThumbUrl))
                       && !string.IsNullOrWhiteSpace(ContentUrl);
            }
        }

        public bool HasThumbContent
        {
            // This checks for null only, so an empty path still counts as a thumbnail, while the
            // retrieve methods treat blank values as missing.
            get { return ThumbUrl != null || ThumbLocalPath != null; }
        }

        /// <summary>
        /// Writes the encrypted thumbnail (if given) and content bytes into the cache under the
        /// "tn" and "i" prefixes, then wraps the paths. imageData is required. Any exception,
        /// including a null imageData, is logged and turned into a null return.
        /// </summary>
        public static SharedMedia CreateLocal(CachedFileRepository cachedFileRepository, string channelId, EncryptedDataChunk thumbData, EncryptedDataChunk imageData, string encryptionKey, string encryptionKeyVersion,
            string mimeType, string filename, string caption)
        {
            try
            {
                string thumbFilePath = null;
                if (thumbData != null)
                {
                    thumbFilePath = cachedFileRepository.CreateLocalFile(thumbData.EncryptedBytes, "tn");
                }
                string imageFilePath = cachedFileRepository.CreateLocalFile(imageData.EncryptedBytes, "i");
                return CreateFromLocal(channelId, thumbFilePath, imageFilePath, encryptionKey, encryptionKeyVersion, mimeType, filename, imageData.EncryptedBytes.Length, caption);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Delegates to the plain remote factory and returns null instead of throwing if
        /// construction fails.
        /// </summary>
        public static SharedMedia CreateFromRemote(CachedFileRepository cachedFileRepository, string channelId, string thumbUrl, string contentUrl, string encryptionKey, string encryptionKeyVersion, bool isThumbSupported, string mimeType, string filename, string caption)
        {
            try
            {
                return CreateFromRemote(channelId, thumbUrl, contentUrl, encryptionKey, encryptionKeyVersion, mimeType, filename, caption);
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

	    /// <summary>
	    /// Takes a replacement URL, such as one returned by RequestExpiredMediaUrls. Nothing here
	    /// saves the change.
	    /// </summary>
	    internal void UpdateExpiredThumbUrl(string thumburl)
	    {
		    ThumbUrl = thumburl;
	    }

		internal void UpdateExpiredContentUrl(string contenturl)
	    {
		    ContentUrl = contenturl;
	    }

        /// <summary>
        /// Returns null when there is no thumbnail, when both path and URL are blank, when the
        /// download yields nothing, or on any exception, which is logged.
        /// </summary>
        [Obsolete("Use media service")]
        public async Task<EncryptedDataChunk> RetrieveThumb(ApiClient apiClient, SharedMediaRepository sharedMediaRepository, CachedFileRepository cachedFileRepository)
        {
			try
			{
				if (HasThumbContent)
				{
					byte[] retrievedWhole = null;
					// A local cached copy is preferred, and the network is used only when the path
					// is blank.
					if (String.IsNullOrWhiteSpace(ThumbLocalPath))
					{
						if (String.IsNullOrWhiteSpace(ThumbUrl))
							return null;
						retrievedWhole = await apiClient.GetFile(ThumbUrl);
						if (retrievedWhole != null)
						{
							// The downloaded bytes are cached and the instance is saved, so later
							// calls read from disk instead of downloading again.
							ThumbLocalPath = cachedFileRepository.CreateLocalFile(retrievedWhole, "tn_");
							sharedMediaRepository.Save(this);
						}
					}
					else
					{
						retrievedWhole = cachedFileRepository.RetrieveLocalFile(ThumbLocalPath);
					}
					if (retrievedWhole != null)
					{
						EncryptedDataChunk ret = EncryptedDataChunk.CreateFromEncryptedData(retrievedWhole, EncryptionKey);
						return ret;
					}
				}
				return null;
			}
			catch (Exception e)
			{
				LogManager.Error(e.Message, e);
				return null;
			}
		}

        /// <summary>
        /// Works like RetrieveThumb but for the main content, caching it under the "i_" prefix. It
        /// needs no thumbnail check, because every item has content.
        /// </summary>
        [Obsolete("Use media service")]
        public async Task<EncryptedDataChunk> RetrieveImage(ApiClient apiClient, SharedMediaRepository sharedMediaRepository, CachedFileRepository cachedFileRepository)
        {
            try
            {
                LogManager.Debug("Retrieving media content");
                byte[] retrievedWhole = null;
                if (String.IsNullOrWhiteSpace(ContentLocalPath))
                {
                    LogManager.Debug("No local copy of media, retrieving remote file...");
                    if (String.IsNullOrWhiteSpace(ContentUrl))
                        return null;
                    retrievedWhole = await apiClient.GetFile(ContentUrl);
                    if (retrievedWhole != null)
                    {
                        LogManager.Debug("Saving a copy of the remote content to local disk...");
                        ContentLocalPath = cachedFileRepository.CreateLocalFile(retrievedWhole, "i_");
                        sharedMediaRepository.Save(this);
                    }
                }
                else
                {
                    LogManager.Debug("Local image file exists, retrieving from disk...");
                    retrievedWhole = cachedFileRepository.RetrieveLocalFile(ContentLocalPath);
                }
                if (retrievedWhole != null)
                {
                    LogManager.Debug("Decrypting local media content...");
                    EncryptedDataChunk ret = EncryptedDataChunk.CreateFromEncryptedData(retrievedWhole, EncryptionKey);
                    return ret;
                }

                return null;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }            
        }

        /// <summary>
        /// Returns (true,false) on success. It returns (false,true) for transport-type failures the
        /// caller may retry and (false,false) when the server answers with errors. The caller must
        /// persist the updated URLs.
        /// </summary>
        public async Task<MediaUploadResult> Upload(ApiClient apiClient, string generateUrlEndpoint, string apiToken, string networkId, string serverChannelId, EncryptedDataChunk thumbData, EncryptedDataChunk contentData)
        {
            try
            {
                LogManager.Debug("Requesting Image URLs");

                var generateImageUrlsResponse = await RequestMediaUrls(apiClient, generateUrlEndpoint, apiToken, networkId, serverChannelId);
                if (generateImageUrlsResponse == null)
                {
                    // Consider this a transport error
                    // We already do retries in the lower levels, so getting here is rare and indicates a serious problem.
                    return new MediaUploadResult(false, true);
                }
                if (generateImageUrlsResponse.HasErrors() || generateImageUrlsResponse.Content == null)
                {
                    return new MediaUploadResult(false, false); // probably server error, don't do transport error
                }

                // Four URLs are picked by HTTP method ("put" or "get") and by whether they contain
                // "img-tn", which marks the thumbnail. If any of the four is missing, First
                // throws, the catch below handles it, and the result is (false,true).
                var thumbUrl = generateImageUrlsResponse.Content.ImageUrls.First(n => n.HttpMethod == "put" && n.Url.Contains(@"img-tn")).Url;
                var uploadUrl = generateImageUrlsResponse.Content.ImageUrls.First(n => n.HttpMethod == "put" && !n.Url.Contains(@"img-tn")).Url;
                var thumbDownloadUrl = generateImageUrlsResponse.Content.ImageUrls.First(n => n.HttpMethod == "get" && n.Url.Contains(@"img-tn")).Url;
                var downloadUrl = generateImageUrlsResponse.Content.ImageUrls.First(n => n.HttpMethod == "get" && !n.Url.Contains(@"img-tn")).Url;
                LogManager.Debug("Received Image URLs");

                LogManager.Debug("Uploading thumb");
                if (HasThumbContent)
                {
                    // thumbData must be non-null whenever HasThumbContent is true; otherwise
                    // reading EncryptedBytes throws and the catch returns (false,true).
                    LogManager.Debug($"Uploading Thumb Image data size {thumbData?.EncryptedBytes?.Count()}");
                    var uploadAttempt = 0;
                    // Up to four PUTs are tried in all. Failures raise the counter to 1, 2 and 3,
                    // each of which retries, and the fourth failure makes it 4, which is over 3,
                    // so the method gives up.
                    while (!await UploadContent(apiClient, thumbUrl, thumbData.EncryptedBytes))
                    {
                        uploadAttempt++;
                        if (uploadAttempt > 3)
                            return new MediaUploadResult(false, true);
                    }
                }

                LogManager.Debug("Uploaded thumb, uploading media content");

                var uploadContentAttempt = 0;
                LogManager.Debug($"Uploading Main Image data size {contentData?.EncryptedBytes?.Count()}");
                while (!await UploadContent(apiClient, uploadUrl, contentData.EncryptedBytes))
                {
                    uploadContentAttempt++;
                    if (uploadContentAttempt > 3)
                        return new MediaUploadResult(false, true);
                }

                LogManager.Debug("Uploaded media content");

                // Only after both PUTs succeed are the GET URLs stored, so a partial upload leaves
                // IsUploaded false.
                if (HasThumbContent)
                {
                    ThumbUrl = thumbDownloadUrl;
                }
                ContentUrl = downloadUrl;

                return new MediaUploadResult(true, false);
            }
            catch (Exception e)
            {
                LogManager.Debug("Failed to upload media content");
                LogManager.Error(e.Message, e);
                return new MediaUploadResult(false, true); // favour retry in this case
            }
        }

        /// <summary>
        /// Any failure in encoding, posting or decoding gives null, which Upload treats as a
        /// transport error.
        /// </summary>
        private async Task<GenerateImageUrlsResponse> RequestMediaUrls(ApiClient apiClient, string generateUrlEndpoint, string apiToken, string networkId, string channelId)
        {
            try
            {
                string message = new GenerateImageUrlsRequest { ChannelId = channelId, NetworkId = networkId }.EncodeMessage();
                var response = await apiClient.PostAsyncWithRetry(new Uri(generateUrlEndpoint), message, 3, 1000, true, apiToken);
                return response.Response.DecodeMessage<GenerateImageUrlsResponse>();
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }

	    /// <summary>
	    /// Sends the thumbnail URL and then the content URL as OriginalUrls, in that order, and
	    /// returns null on any failure. Applying the new URLs is left to the caller, through the
	    /// UpdateExpired methods.
	    /// </summary>
	    public async Task<ReGenerateImageUrlsResponse> RequestExpiredMediaUrls(ApiClient apiClient, string regenerateUrlEndpoint, string apiToken, string networkId, string channelId, string thumburl, string contenturl)
	    {
		    try
		    {
			    string message = new ReGenerateImageUrlsRequest
			    {
				    ChannelId = channelId, NetworkId = networkId,
					OriginalUrls = new List<string> { thumburl, contenturl }
			    }.EncodeMessage();
			    var response = await apiClient.PostAsyncWithRetry(new Uri(regenerateUrlEndpoint), message, 3, 1000, true, apiToken);
			    return response.Response.DecodeMessage<ReGenerateImageUrlsResponse>();
			}
			catch (Exception e)
		    {
			    LogManager.Error(e.Message, e);
			    return null;
		    }
		}

        /// <summary>
        /// Succeeds only on a success HTTP status; exceptions from the PUT reach Upload's catch.
        /// </summary>
        private async Task<bool> UploadContent(ApiClient apiClient, string url, byte[] contentData)
        {
            var uploadResponse = await apiClient.PutBytesAsync(new Uri(url), contentData);
            return uploadResponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Reads the "Expires" query value of each URL as an integer timestamp and compares it with
        /// DateTimeHelper's timestamp for DateTime.Now. A missing or blank URL, or one without
        /// Expires, counts as not expired.
        /// </summary>
        internal bool HasExpiredUrls()
        {
            var expired = false;
            if (!string.IsNullOrEmpty(ThumbUrl))
            {
                var parameters = UriHelper.DecodeQueryParameters(new Uri(ThumbUrl));
                if (parameters.ContainsKey("Expires"))
                {
                    var expires = parameters["Expires"];
                    try
                    {
                        // A non-numeric or out-of-range value throws here and is logged as a
                        // warning, so the URL is treated as unexpired. For example, Expires=1000
                        // is far below the current timestamp, so it counts as expired.
                        var expireTs = Convert.ToInt32(expires);
                        var nowTs = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);
                        if (expireTs < nowTs)
                        {
                            expired = true;
                        }
                    }
                    catch (Exception e)
                    {
						LogManager.Warning("Bad Expires parameter found for S3 file " + new Uri(ThumbUrl).GetLeftPart(UriPartial.Path) + ". " + e.Message);
                    }
                }
                // If the thumbnail has expired, the content URL is not parsed at all.
                if (expired)
                    return expired;
            }
            if (!string.IsNullOrEmpty(ContentUrl))
            {
                var parameters = UriHelper.DecodeQueryParameters(new Uri(ContentUrl));
                if (parameters.ContainsKey("Expires"))
                {
                    var expires = parameters["Expires"];
                    try
                    {
                        var expireTs = Convert.ToInt32(expires);
                        var nowTs = DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);
                        if (expireTs < nowTs)
                        {
                            expired = true;
                        }
                    }
                    catch (Exception e)
                    {
						LogManager.Warning("Bad Expires parameter found for S3 file " + new Uri(ContentUrl).GetLeftPart(UriPartial.Path) + ". " + e.Message);
					}
                }
            }
           
            return expired;
		}
    }
}

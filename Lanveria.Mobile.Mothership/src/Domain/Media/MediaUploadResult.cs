/*
 * Immutable outcome of a media upload: whether it succeeded and, separately, whether another
 * attempt is allowed.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public class MediaUploadResult
    {
        public MediaUploadResult(bool success, bool canRetry)
        {
            Success = success;
            CanRetry = canRetry;
        }

        public bool Success { get; }
        public bool CanRetry { get; }
    }
}

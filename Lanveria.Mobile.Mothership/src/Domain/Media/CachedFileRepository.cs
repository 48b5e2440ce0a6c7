/*
 * Declares local file caching: CreateLocalFile returns a path, which the read, delete and size
 * methods then take.
 */
namespace Lanveria.Mobile.Mothership.Domain.Media
{
    public interface CachedFileRepository
    {
        string CreateLocalFile(byte[] data, string filenamePrefix = null);
        byte[] RetrieveLocalFile(string localPath);
        void DeleteLocalFile(string localPath);
        long GetFileSize(string localPath);
    }
}

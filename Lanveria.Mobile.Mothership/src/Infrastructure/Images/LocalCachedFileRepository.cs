/*
 * Stores, reads and deletes byte blobs on a platform file system under generated temporary names,
 * and turns most failures into a logged error with a null or no-op result instead of an exception.
 * The name that CreateLocalFile returns is the key the caller later passes to RetrieveLocalFile,
 * GetFileSize and DeleteLocalFile.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Images
{
    using System;

    using Lanveria.Mobile.Mothership.Domain.Media;
    using Lanveria.Mobile.Mothership.Infrastructure.Logging;

    public class LocalCachedFileRepository : CachedFileRepository
    {
        private readonly PlatformFileSystem _fileSystem;

        public LocalCachedFileRepository(PlatformFileSystem fileSystem)
        {
            _fileSystem = fileSystem;
        }

        #region CachedFileRepository Members

        /// <summary>
        /// Returns null instead of overwriting when the generated name already exists, when
        /// SaveFileByName reports false, or when anything throws. Only a non-null result means the
        /// bytes were written.
        /// </summary>
        public string CreateLocalFile(byte[] data, string prefix)
        {
            try
            {
                string filename = _fileSystem.GenerateTemporaryFileName(prefix);
                if (!_fileSystem.FileExistsWithName(filename))
                {
                    if (_fileSystem.SaveFileByName(filename, data))
                    {
                        return filename;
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
        /// A missing file and a failed read both give null, so the caller cannot tell them apart.
        /// </summary>
        public byte[] RetrieveLocalFile(string filename)
        {
            try
            {
                if (_fileSystem.FileExistsWithName(filename))
                {
                    return _fileSystem.GetFileByName(filename);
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
        /// A missing file and a failed delete both return normally, so the caller gets no signal
        /// either way.
        /// </summary>
        public void DeleteLocalFile(string filename)
        {
            try
            {
                if (_fileSystem.FileExistsWithName(filename))
                {
                    _fileSystem.DeleteFileByName(filename);
                }
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }

        /// <summary>
        /// Unlike the other members this has no try/catch, so file system exceptions reach the
        /// caller.
        /// </summary>
        public long GetFileSize(string localPath)
        {
            return _fileSystem.GetFileSize(localPath);
        }

        #endregion
    }
}

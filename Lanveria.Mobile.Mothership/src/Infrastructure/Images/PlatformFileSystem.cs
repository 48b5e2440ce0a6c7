/*
 * Declares platform file access by file name: byte reads and writes, stream readers and writers,
 * existence and size checks, temporary names, qualified paths and text appending.
 */
using System.IO;

namespace Lanveria.Mobile.Mothership.Infrastructure.Images
{
    public interface PlatformFileSystem
    {
        byte[] GetFileByName(string filename);
        bool SaveFileByName(string filename, byte[] data);
        bool DeleteFileByName(string filename);
        bool FileExistsWithName(string filename);
        StreamReader GetFileStreamReaderByName(string filename);
        StreamWriter GetFileStreamWriterByName(string filename);
        string GenerateTemporaryFileName(string prefix = null);
        string GetQualifiedFilePath(string filename);
        void AppendTextLineToFile(string filename, string textLine);
        void DeleteFileIfLargerThanKb(string filename, int kb);
        long GetFileSize(string filename);
        /// <summary>
        /// The rollover and primary log file paths are exposed separately.
        /// </summary>
        string RolloverLogFilePath();
        string PrimaryLogFilePath();
    }
}

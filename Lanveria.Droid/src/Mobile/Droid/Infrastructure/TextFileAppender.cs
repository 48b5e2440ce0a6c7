using System;
using System.IO;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>
    /// Appends each line to the primary log file under the app's data folder. When that file grows
    /// past 1 MB it becomes the rollover file (replacing the old one) and a new primary file starts,
    /// so the two files DebugManager submits hold the latest logs.
    /// </summary>
    public class TextFileAppender : LogAppender
    {
        private const long MaximumLogFileSize = 1024 * 1024;

        private static readonly object _lock = new object();

        public virtual string TypeDescriptor => "TextFileAppender";

        public void Debug(string message)
        {
            Write("DEBUG", message);
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Warning(string message)
        {
            Write("WARNING", message);
        }

        public void Error(string message, Exception ex = null, string objectId = null, string callerMemberName = null, string callerFilePath = null, int sourceLineNumber = 0)
        {
            var line = $"{message} [{Path.GetFileName(callerFilePath)}:{callerMemberName}:{sourceLineNumber}]";
            if (objectId != null)
            {
                line += $" object:{objectId}";
            }

            if (ex != null)
            {
                line += System.Environment.NewLine + ex;
            }

            Write("ERROR", line);
        }

        private static void Write(string level, string message)
        {
            lock (_lock)
            {
                var path = AndroidFileSystem.PrimaryLogFilePath;
                if (File.Exists(path) && new FileInfo(path).Length > MaximumLogFileSize)
                {
                    File.Delete(AndroidFileSystem.RolloverLogFilePath);
                    File.Move(path, AndroidFileSystem.RolloverLogFilePath);
                }

                File.AppendAllText(path, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}{System.Environment.NewLine}");
            }
        }
    }
}

/*
 * Each level writes one line to standard error, tagged with its level. Error adds the caller's
 * member name and line number, and the exception's full text on the next line.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Droid.Infrastructure
{
    /// <summary>Writes each line to the process's error stream, which Android shows in its log.</summary>
    public class ConsoleLogAppender : LogAppender
    {
        public string TypeDescriptor => "ConsoleLogAppender";

        public void Debug(string message)
        {
            Console.Error.WriteLine($"[DEBUG] {message}");
        }

        public void Info(string message)
        {
            Console.Error.WriteLine($"[INFO] {message}");
        }

        public void Warning(string message)
        {
            Console.Error.WriteLine($"[WARNING] {message}");
        }

        public void Error(string message, Exception ex = null, string objectId = null, string callerMemberName = null, string callerFilePath = null, int sourceLineNumber = 0)
        {
            Console.Error.WriteLine($"[ERROR] {message} [{callerMemberName}:{sourceLineNumber}]{(ex != null ? System.Environment.NewLine + ex : string.Empty)}");
        }
    }
}

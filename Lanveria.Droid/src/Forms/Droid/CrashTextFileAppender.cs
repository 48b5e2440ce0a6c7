using Lanveria.Mobile.Droid.Infrastructure;

namespace Lanveria.Forms.Droid
{
    /// <summary>
    /// Writes an unhandled exception to the app's log file. The crash handler makes it directly, as
    /// the container and LogManager's appenders may be gone by then.
    /// </summary>
    public class CrashTextFileAppender : TextFileAppender
    {
        public override string TypeDescriptor => "CrashTextFileAppender";
    }
}

/*
 * Declares a log sink with a type descriptor and four levels; Error's caller fields default to
 * null and 0 unless passed.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public interface LogAppender
    {
        string TypeDescriptor { get; }

        void Debug(string message);

        void Info(string message);

        void Warning(string message);

        void Error(string message, Exception ex = null, string objectId = null, string callerMemberName = null, string callerFilePath = null, int sourceLineNumber = 0);
    }
}

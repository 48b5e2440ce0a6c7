/*
 * A log appender whose Debug, Info, Warning and Error bodies are all empty, so it records nothing.
 * Because it implements IWantToRaiseExceptions, LogManager.Error calls its Error directly instead
 * of through Try.IgnoreExceptions. LogManager uses its TypeDescriptor to detect duplicate
 * registrations.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public class DebugRaiseExceptionAppender : LogAppender, IWantToRaiseExceptions
    {
        public string TypeDescriptor => "DebugRaiseExceptionAppender";

        public void Debug(string message)
        {
        }

        public void Info(string message)
        {
        }

        public void Warning(string message)
        {
        }

        public void Error(string message,
                                 Exception ex = null,
                                 string objectId = null,
                                 string callerMemberName = null,
                                 string callerFilePath = null,
                                 int sourceLineNumber = 0)
        {
        }
    }
}

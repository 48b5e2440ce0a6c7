/*
 * Sends each log message to the registered appenders, filtered by a minimum priority stored with
 * each one. Appenders go once through AddLogAppender into a shared static list, and each Debug,
 * Info, Warning or Error call walks that list. Failures inside an appender are swallowed by
 * Try.IgnoreExceptions. The exception is Error: for appenders marked IWantToRaiseExceptions, their
 * exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public static class LogManager
    {
        private static readonly List<LogAppender> _appenders = new List<LogAppender>();
        /// <summary>
        /// Private wrapper that pairs an appender with its minimum priority. It has the same name
        /// as the outer Logging.LogAppender type, so that type is written with its namespace prefix
        /// inside this class.
        /// </summary>
        private class LogAppender
        {
            public LogManager.Priority Priority { get; }
            public Logging.LogAppender Appender { get; }
            public LogAppender(Logging.LogAppender appender, LogManager.Priority priority)
            {
                Appender = appender;
                Priority = priority;
            }
        }

        /// <summary>
        /// Declaration order gives Debug the value 0 up to Error 3, and the &lt;= filters below
        /// rely on that order.
        /// </summary>
        public enum Priority
        {
            Debug,
            Info,
            Warning,
            Error
        }

        public static void AddLogAppender(Logging.LogAppender appender, Priority priority)
        {
            // Duplicates are detected by TypeDescriptor. A second appender with the same
            // descriptor is ignored, and the priority given at the first registration stays.
            if (_appenders.Any(n => n.Appender.TypeDescriptor == appender.TypeDescriptor))
            {
                return;
            }
            _appenders.Add(new LogAppender(appender, priority));
        }

        public static void Debug(string message)
        {
            // Example: an appender registered at Info (1) fails 1 <= 0 and gets no Debug messages,
            // but it passes for Info, Warning and Error.
            _appenders.Where(n => n.Priority <= Priority.Debug).ForEach(n =>
            {
                Try.IgnoreExceptions(() =>  n.Appender.Debug(message));
            });
        }

        public static void Info(string message)
        {
            _appenders.Where(n => n.Priority <= Priority.Info).ForEach(n =>
            {
                Try.IgnoreExceptions(() => n.Appender.Info(message));
            });
        }

        public static void Warning(string message)
        {
            _appenders.Where(n => n.Priority <= Priority.Warning).ForEach(n =>
            {
                Try.IgnoreExceptions(() => n.Appender.Warning(message));
            });
        }

        /// <summary>
        /// The caller attributes let the compiler fill in the calling member, file and line when
        /// those arguments are omitted.
        /// </summary>
        public static void Error(string message,
                                 Exception ex = null,
                                 string objectId = null,
                                 [CallerMemberName] string callerMemberName = null,
                                 [CallerFilePath] string callerFilePath = null,
                                 [CallerLineNumber] int sourceLineNumber = 0)
        {
            _appenders.Where(n => n.Priority <= Priority.Error).ForEach(n =>
            {
                // Exceptions thrown by these appenders are not caught and escape to the caller of
                // LogManager.Error.
                if ((n.Appender as IWantToRaiseExceptions) != null)
                {
                    n.Appender.Error(message, ex, objectId, callerMemberName, callerFilePath, sourceLineNumber);
                }
                else
                {
                    Try.IgnoreExceptions(() =>
                    n.Appender.Error(message, ex, objectId, callerMemberName, callerFilePath, sourceLineNumber));
                }
            });
        }
    }
}

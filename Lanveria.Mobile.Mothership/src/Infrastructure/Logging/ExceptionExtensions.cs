/*
 * Logs an exception as an error, with its message as the text.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.Logging
{
    public static class ExceptionExtensions
    {
        public static void Error(this Exception e)
        {
            LogManager.Error(e.Message, e);
        }
    }
}

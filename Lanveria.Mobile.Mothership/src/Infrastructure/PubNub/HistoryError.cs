/*
 * Copies the channel, message, status code and underlying exception out of a PubnubClientError
 * into read-only properties. Any exception while copying, such as one caused by a null error, is
 * logged and swallowed, and properties not yet set are left null.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using PubNubMessaging.Core;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class HistoryError
    {
        public string Channel { get; }
        public string Message { get; }

        public string Code { get; }
        
        public Exception DotNetException { get; }

        public HistoryError(PubnubClientError error)
        {
            try
            {
                Channel = error.Channel;
                Message = error.Message;
                Code = error.StatusCode.ToString();
                DotNetException = error.DetailedDotNetException;
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
            }
        }
    }
}

/*
 * Reads a raw publish response list as result code, result text, time token and channel name, in
 * that order.
 */
using System.Collections.Generic;
using PubNubMessaging.Core;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class PubNubPublishResponse
    {
        public long ResultCode { get; }

        public string Result { get; }

        public long TimeToken { get; }

        public string ChannelName { get; }

        public PubNubPublishResponse(object o)
        {
            var list = (List<object>)o;
            // ResultCode needs a boxed long. TimeToken is parsed from the element's text, so it
            // accepts either a number or a numeric string.
            ResultCode = (long)list[0];
            Result = list[1].ToString();
            TimeToken = long.Parse(list[2].ToString());
            ChannelName = list[3].ToString();
        }

        
    }
}

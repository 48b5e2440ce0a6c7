/*
 * Holds one page of channel history: the message texts, the start and end time tokens, and the
 * channel name. It is built either from typed values or from the raw list a history response
 * arrives as.
 */
using PubNubMessaging.Core;
using System.Collections.Generic;
using System.Linq;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class PubNubHistoryResult : HistoryResult
    {
        public PubNubHistoryResult(List<string> messages, long startTimeToken, long endTimeToken, string channelName)
        {
            Messages = messages;
            StartTimeToken = startTimeToken;
            EndTimeToken = endTimeToken;
            ChannelName = channelName;
        }

        public List<string> Messages { get; }

        public long StartTimeToken { get; }

        public long EndTimeToken { get; }

        public string ChannelName { get; }

        public PubNubHistoryResult(object o)
        {
            // The object must be a List<object> ordered as messages list, start token, end token,
            // channel. The tokens must be boxed longs, or the casts throw.
            var list = (List<object>)o;
            Messages = ((List<object>)list[0]).Select(n => n.ToString()).ToList();
            StartTimeToken = (long)list[1];
            EndTimeToken = (long)list[2];
            ChannelName = list[3].ToString();
        }
    }
}

/*
 * Plain data holder for one channel's history: the server channel id and its messages, each
 * pairing a time token with a raw message string.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public class ChannelHistoryResponse
    {
        public string ServerChannelId { get; set; }
        public List <ChannelHistoryResponseMessage> Messages { get; set; }

        public class ChannelHistoryResponseMessage
        {
            public long TimeToken { get; set; }
            public string Message { get; set; }
        }

    }
}

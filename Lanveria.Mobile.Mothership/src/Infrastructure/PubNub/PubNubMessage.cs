/*
 * Represents one received message as its server channel id, content text and time token.
 * ParseReceivedMessage reads these values from a received string, and UnixTimeStampToDateTime
 * turns a token-scaled number into a local DateTime.
 */
using System;
using PubNubMessaging.Core;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public class PubNubMessage
    {
        public static PubNubMessage ParseReceivedMessage(Pubnub pn, string s)
        {
            try
            {
                // Index 0 holds the content, index 1 the time token and index 3 the channel. Any
                // failure, including a time token that long.Parse rejects, is logged and yields
                // null.
                var res = pn.JsonPluggableLibrary.DeserializeToListOfObject(s);

                return new PubNubMessage(res[3].ToString(), res[0].ToString(), res[1].ToString());
            }
            catch (Exception e)
            {
                LogManager.Error(e.Message, e);
                return null;
            }
        }
        
        public PubNubMessage(string serverChannelId, string messageContent, string timeToken) : this(serverChannelId, messageContent, long.Parse(timeToken))
        {}

        public PubNubMessage(string serverChannelId, string messageContent, long timeToken)
        {
            ServerChannelId = serverChannelId;
            MessageContent = messageContent;
            TimeToken = timeToken;
        }

        public string ServerChannelId { get; set; }

        public string MessageContent { get; set; }

        public long? TimeToken { get; set; }

        /// <summary>
        /// The argument is divided by 10,000,000, the number of 100-nanosecond units in a second,
        /// as in PubNub time tokens. For example, 15,000,000,000,000,000 becomes 1,500,000,000
        /// seconds past 1970 UTC, which is then converted to local time. The method uses only its
        /// argument, not this message's TimeToken.
        /// </summary>
        public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
        {
            var dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(unixTimeStamp / 10000000).ToLocalTime();
            return dtDateTime;
        }
    }
}

/*
 * Pairs a server channel id with a nullable time token and a message Type; only code in this
 * assembly can set the last two.
 */
using System;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateUnknownChannel
    {
        public string ServerChannelId { get; set; }

        public long? TimeToken { get; internal set; }

        public Type MessageType { get; internal set; }
    }
}

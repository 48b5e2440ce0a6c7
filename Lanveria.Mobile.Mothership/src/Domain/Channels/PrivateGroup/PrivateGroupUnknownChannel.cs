/*
 * Holds a server channel id plus an optional time token and the message's type. The latter two can
 * be set only inside this assembly.
 */
using System;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupUnknownChannel    {
        public string ServerChannelId { get; set; }

        public long? TimeToken { get; internal set; }

        public Type MessageType { get; internal set; }
    }
}

/*
 * Builds a BotMessageSentEvent for a network, local channel and message, adding a newly generated
 * ShortGuid and the current local time.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Bot;
using Lanveria.Mobile.Mothership.Infrastructure;

namespace Lanveria.Mobile.Mothership.Application
{
    public class BotMessageSentEventFactory
    {
        public BotMessageSentEvent Get(string networkId, string localChannelId, string message)
        {
            return new BotMessageSentEvent(networkId, ShortGuid.NewGuid(), localChannelId, message, DateTime.Now);
        }
    }
}

/*
 * Declares a read-only history page: message strings, start and end time tokens, and the channel
 * name.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public interface HistoryResult
    {
        List<string> Messages { get; }

        long StartTimeToken { get; }

        long EndTimeToken { get; }

        string ChannelName { get; }
    }
}

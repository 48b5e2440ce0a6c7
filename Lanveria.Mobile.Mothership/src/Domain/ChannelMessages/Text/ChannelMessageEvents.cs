/*
 * Event contracts for an arrived channel message. ChannelMessageReceived is read-only, while the
 * arrived event has settable ids and times.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public interface ChannelMessageReceived
    {
        string SenderUserId { get; }

        DateTime TimeSent { get; }
    }

    public interface ChannelMessageArrivedEvent
    {
        string MessageId { get; set; }

        string ServerChannelId { get; set; }

        string SenderUserId { get; set; }

        DateTime TimeSent { get; set; }

        DateTime TimeReceived { get; set; }
    }
}

/*
 * Declares a subscriber with Connect, Disconnect, a read-only State and settable callbacks;
 * assigning a callback property replaces any handler set before.
 */
using System;
using Lanveria.Mobile.Mothership.Infrastructure.PubNub;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public interface ChannelSubscriberService
    {
        void Connect();

        Action OnConnected { get; set; }

        Action OnConnecting { get; set; }

        Action OnDisconnected { get; set; }

        Action<PubNubMessage> OnMessageReceived { get; set; }

        SubscriberState State { get; }

        void Disconnect();
    }
}

/*
 * Declares a PubNub subscriber: only Initialize takes the subscribe key, access token and
 * foreground flag, Connect takes a channel group id, and callbacks report connection changes and
 * messages.
 */
using System;

namespace Lanveria.Mobile.Mothership.Infrastructure.PubNub
{
    public interface PubnubSubscriber
    {
        void Connect(string channelGroupId);

        void Disconnect();

        void Terminate();

        void Initialize(string subscribeKey, string accessToken, bool foregroundMode);

        void SetForegroundMode(bool isForeground);

        Action OnConnected { get; set; }

        Action OnConnecting { get; set; }

        Action OnDisconnected { get; set; }

        Action<PubNubMessage> OnMessageReceived { get; set; }
    }
}

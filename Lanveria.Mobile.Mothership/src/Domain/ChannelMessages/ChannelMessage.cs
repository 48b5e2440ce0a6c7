/*
 * Contract for a message in a channel: identifiers, sender, send and receive times, and a
 * lifecycle State. Methods move the message through its states and mark it deleted.
 * Acknowledgement and read notifications go out through a ChannelPublisherService, which
 * PubnubChannelPublisherService implements, using a user id, an acknowledgement channel and a
 * signature private key.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.Communication;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public interface ChannelMessage
    {
        string Id { get; }

        string ServerChannelId { get; }

        DateTime TimeSent { get; }

        DateTime TimeReceived { get; }

        string SenderUserId { get; }

        ChannelMessageState State { get; }

        void SendSucceed();

        void Deliver();

        void Fail();

        void Read();

        void SendAcknowledgement(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey);

        void SendReadNotification(ChannelPublisherService channelPublisherService, string userId, string acknowledgementChannelId, string signaturePrivateKey);

        void MarkDeleted();
    }

    /// <summary>
    /// Unknown is the first member and so the default value of the enum.
    /// </summary>
    public enum ChannelMessageState
    {
        Unknown,
        Unsent,
        Pending,
        Received,
        Sending,
        Sent,
        Delivered,
        Read,
        Failed,
        Ignored
    }
}

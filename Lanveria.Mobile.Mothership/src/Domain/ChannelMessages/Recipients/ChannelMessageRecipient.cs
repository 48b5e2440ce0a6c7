/*
 * Tracks one recipient's progress on one channel message, keyed by message id and the recipient's
 * network user increment id. State only moves forward, because the private setter drops any value
 * not greater than the current one in ChannelMessageState order. Both constructors turn the time
 * into local time but treat an Unspecified kind differently.
 */
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Recipients
{
    public class ChannelMessageRecipient
    {
        public ChannelMessageRecipient(string messageId, int networkUserIncrementId, ChannelMessageState state,
            DateTime timeEffected, string serverChannelId)
        {
            MessageId = messageId;
            NetworkUserIncrementId = networkUserIncrementId;
            State = state;
            // ToLocalTime treats an Unspecified kind as UTC and shifts it.
            TimeEffected = timeEffected.ToLocalTime();
            ServerChannelId = serverChannelId;
        }

        public ChannelMessageRecipient(string messageId, int networkUserIncrementId, bool isDelivered, bool isRead,
            DateTime timeEffected, string serverChannelId)
        {
            MessageId = messageId;
            NetworkUserIncrementId = networkUserIncrementId;

            // An Unspecified time is relabelled Local with its ticks unchanged.
            TimeEffected= (timeEffected.Kind == DateTimeKind.Unspecified)
                    ? new DateTime(timeEffected.Ticks, DateTimeKind.Local)
                    : timeEffected.ToLocalTime();

            // Read outranks delivered: isDelivered false with isRead true still gives Read.
            State = isRead ? ChannelMessageState.Read : (isDelivered ? ChannelMessageState.Delivered : ChannelMessageState.Sent);

            ServerChannelId = serverChannelId;
        }


        public string MessageId { get; set; }
        public int NetworkUserIncrementId { get; set; }
        public DateTime TimeEffected { get; set; }
        public string ServerChannelId { get; set; }

        private ChannelMessageState _state;
        public ChannelMessageState State
        {
            get => _state;
            private set
            {
                if (_state < value) _state = value;
            }
        }

        public void Deliver(DateTime timeEffected)
        {
            State = ChannelMessageState.Delivered;
            // The time is replaced even when the state did not advance, so a call that cannot
            // raise the state still overwrites TimeEffected.
            TimeEffected = timeEffected;
        }

        public void Read(DateTime timeEffected)
        {
            State = ChannelMessageState.Read;
            TimeEffected = timeEffected;
        }

        public bool IsDelivered() => State == ChannelMessageState.Delivered || State == ChannelMessageState.Read;

        public bool IsRead() => State == ChannelMessageState.Read;
    }
}

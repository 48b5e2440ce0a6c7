/*
 * Declares a sending service that queues messages per channel, pauses and resumes sending, and
 * sends unsent messages.
 */
using Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Mobile.Mothership.Domain.Communication
{
    public interface ChannelPublisherService : SystemService
    {
        void PauseSending();

        void ResumeSending();

        void SendUnsentMessages();

        void QueueMessageForSending(string channelName, string message, string messageId, OutgoingMessagePriority priority);
        /// <summary>
        /// Takes a raw int priority; OutgoingMessagePriority's values are 0 and 1.
        /// </summary>
        void QueueMessageForSending(string channelName, string message, string messageId, int priority);
    }
}

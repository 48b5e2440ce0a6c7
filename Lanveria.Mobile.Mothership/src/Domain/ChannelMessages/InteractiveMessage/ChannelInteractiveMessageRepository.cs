/*
 * Storage contract for interactive messages: lookup by id, save, and removal per channel.
 */
namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    public interface ChannelInteractiveMessageRepository
    {
        ChannelInteractiveMessage Get(string messageId);

        void Save(ChannelInteractiveMessage channelMessage);

        void RemoveMessagesForChannel(string channelId);
    }
}

/*
 * Holds a channel id and a message id, both settable.
 */
namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public class MediaMessageWasSentExternally
    {
        public string ChannelId { get; set; }
        public string MessageId { get; set; }
    }
}

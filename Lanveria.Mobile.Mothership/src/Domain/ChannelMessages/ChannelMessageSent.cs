/*
 * A persisted event marking that the message with MessageId was sent.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessageSent : PersistedEvent
    {
        public string MessageId { get; set; }
    }
}

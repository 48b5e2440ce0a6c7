/*
 * A persisted event marking that sending the message with MessageId failed.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class ChannelMessageSendFailed : PersistedEvent
    {
        public string MessageId { get; set; }
    }
}

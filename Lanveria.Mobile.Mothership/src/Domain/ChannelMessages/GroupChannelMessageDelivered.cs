/*
 * A persisted event whose only data is the id of one group channel message reported delivered.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class GroupChannelMessageDelivered : PersistedEvent
    {
        public GroupChannelMessageDelivered(string messageId)
        {
            this.MessageId = messageId;
        }

        public string MessageId { get; set; }
    }
}

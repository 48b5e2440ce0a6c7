/*
 * Holds only a message id and, unlike the delivered event, derives from no event base type.
 */
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages
{
    public class GroupChannelMessageRead
    {
        public GroupChannelMessageRead(string messageId)
        {
            this.MessageId = messageId;
        }

        public string MessageId { get; set; }
    }
}

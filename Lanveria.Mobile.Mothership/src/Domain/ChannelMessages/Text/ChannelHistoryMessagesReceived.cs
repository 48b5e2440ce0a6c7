/*
 * Holds one channel's received history messages, typed as ChannelMessageReceived, together with
 * that channel's id; the list is kept as given.
 */
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelHistoryMessagesReceived
    {
        public string ChannelId { get; set; }

        public ChannelHistoryMessagesReceived(List<ChannelMessageReceived> messages, string channelId)
        {
            this.ChannelId = channelId;
            this.Messages = messages;

        }

        public List<ChannelMessageReceived> Messages { get; set; }


    }
}

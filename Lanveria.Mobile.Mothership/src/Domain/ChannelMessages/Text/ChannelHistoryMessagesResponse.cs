/*
 * Holds a server channel id and its history messages as untyped objects, which
 * ChannelHistoryMessagesArrived.FromResponse passes on by reference.
 */
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelHistoryMessagesResponse
    {
        public ChannelHistoryMessagesResponse(string serverChannelId, List<object> messages)
        {
            this.ServerChannelId = serverChannelId;
            this.Messages = messages;


        }
        public string ServerChannelId { get; set; }
        public List<object> Messages { get; set; }
    }
}

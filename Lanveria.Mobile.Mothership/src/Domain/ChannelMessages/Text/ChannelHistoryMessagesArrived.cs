/*
 * A persisted event copying a decoded history response's server channel id and message list;
 * Messages is the response's own list object, so changes made through either are seen by both, and
 * its items stay untyped.
 */
using System;
using System.Collections.Generic;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelHistoryMessagesArrived : PersistedEvent
    {
        public string ServerChannelId { get; set; }
        public List<Object> Messages { get; set; }

        public static ChannelHistoryMessagesArrived FromResponse(ChannelHistoryMessagesResponse decodedMessage)
        {
            var messages = new  ChannelHistoryMessagesArrived()
            {
                Messages = decodedMessage.Messages,
                ServerChannelId = decodedMessage.ServerChannelId,
            };

            return messages;
        }
    }



}

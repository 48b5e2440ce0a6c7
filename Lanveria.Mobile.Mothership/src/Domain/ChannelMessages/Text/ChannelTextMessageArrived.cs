/*
 * An event recording a decoded incoming text message, with its payload fields flattened and the
 * arrival time stamped.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.EventManagement;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text
{
    public class ChannelTextMessageArrived : PersistedEvent, ChannelMessageArrivedEvent
    {
        public string MessageId { get; set; }
        public string ServerChannelId { get; set; }
        public string Content { get; set; }
        public string SenderUserId { get; set; }
        public DateTime TimeSent { get; set; }
        public DateTime TimeReceived { get; set; }
        public string FormattedContent { get; set; }
        public string ReplyToId { get; set; }


        /// <summary>
        /// Everything comes from Content, so a request without a payload throws; the sender is the
        /// payload's sender id, not the envelope SenderId.
        /// </summary>
        public static ChannelTextMessageArrived FromResponse(ChannelTextMessageRequest decodedMessage)
        {
            // TimeReceived is the local clock at conversion, not a value from the sender, so
            // converting the same request later gives a later time.
            return new ChannelTextMessageArrived()
            {
                MessageId = decodedMessage.Content.MessageId,
                ServerChannelId = decodedMessage.Content.ChannelId,
                Content = decodedMessage.Content.Content,
                SenderUserId = decodedMessage.Content.SenderUserId,
                TimeSent = decodedMessage.Content.TimeSent,
                TimeReceived = global::System.DateTime.Now,
                FormattedContent = decodedMessage.Content.FormattedContent,
                ReplyToId = decodedMessage.Content.ReplyToId,
            };
        }
    }

}

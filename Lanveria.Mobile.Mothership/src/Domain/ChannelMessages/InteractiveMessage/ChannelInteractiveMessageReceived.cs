/*
 * Carries one received interactive message, tagged with the network and local channel ids. Values
 * are stored exactly as passed, with no time conversion. ChannelId and SenderUserId are fixed at
 * construction, while the other properties remain settable.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage
{
    public class ChannelInteractiveMessageReceived : ChannelMessageReceived
    {
        public ChannelInteractiveMessageReceived(string networkId, string channelId, string id, string senderUserId,
            string content, DateTime timeSent, ChannelMessageState state)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            Id = id;
            SenderUserId = senderUserId;
            Content = content;
            TimeSent = timeSent;
            State = state;
        }

        public string NetworkId { get; set; }
        public string ChannelId { get; }
        public string Id { get; set; }
        public string SenderUserId { get; }
        public string Content { get; set; }
        public DateTime TimeSent { get; set; }
        public ChannelMessageState State { get; set; }
    }
}

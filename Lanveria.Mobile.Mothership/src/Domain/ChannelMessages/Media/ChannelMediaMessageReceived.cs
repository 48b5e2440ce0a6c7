/*
 * Carries one received media message, tagged with the network and local channel ids and the
 * SharedMediaId of its media. Values are stored exactly as passed, with no time conversion.
 * ChannelId and SenderUserId are fixed at construction, while the rest remain settable.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using System;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media
{
    public class ChannelMediaMessageReceived : ChannelMessageReceived
    {
        public ChannelMediaMessageReceived(string networkId, string channelId, string id, string senderUserId, DateTime timeSent,
            ChannelMessageState state, int sharedMediaId)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            Id = id;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            State = state;
            SharedMediaId = sharedMediaId;
        }

        public string NetworkId { get; set; }
        public string ChannelId { get; }
        public string Id { get; set; }
        public string SenderUserId { get; }
        public DateTime TimeSent { get; set; }
        public ChannelMessageState State { get; set; }
        public int SharedMediaId { get; set; }
    }
}

/*
 * Immutable view of a received pinned-media message, set once through the constructor. Unlike the
 * arrived form, it refers to the media by a numeric SharedMediaId instead of carrying URLs and
 * keys, and it keeps TimeSent exactly as passed.
 */
using System;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;

namespace Lanveria.Mobile.Mothership.Domain.ChannelMessages.PinnedMedia
{
    public class ChannelPinnedMediaMessageReceived : ChannelMessageReceived
    {
        public ChannelPinnedMediaMessageReceived(string channelId, string id, string senderUserId, DateTime timeSent,
            int sharedMediaId, string pinTitle)
        {
            ChannelId = channelId;
            Id = id;
            SenderUserId = senderUserId;
            TimeSent = timeSent;
            SharedMediaId = sharedMediaId;
            PinTitle = pinTitle;
        }
        public string ChannelId { get; }
        public string Id { get; }
        public string SenderUserId { get; }
        public DateTime TimeSent { get; }
        public int SharedMediaId { get; }
        public string PinTitle { get; }
    }
}

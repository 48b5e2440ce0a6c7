/*
 * Builds flat menu entries from four kinds of domain channel and groups them under a network entry
 * for display. Each ChannelMenuChannelModel constructor copies the fields every channel kind
 * shares, then sets ChannelHeader and ChannelType in its own way and copies the few fields only
 * its kind has. ChannelMenuNetworkModel.AddChannel stores an entry and points the entry's Network
 * back at the network. The network's list properties then filter entries by ChannelType or unread
 * state and sort them by header, building a new list on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup;
using Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage;
using Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup;

namespace Lanveria.Mobile.Mothership.Application
{
    public class ChannelMenuChannelModel
    {
        /// <summary>
        /// Header comes from the group name; IsHidden, CounterPartyUserId and Flag keep their
        /// defaults (false, null and Normal).
        /// </summary>
        public ChannelMenuChannelModel(PrivateGroupChannel channel)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            HasUnreadMessages = channel.HasUnreadMessages;
            ChannelHeader = channel.GroupName;
            NetworkId = channel.NetworkId;
            ChannelType = typeof(PrivateGroupChannel);
            IsMuted = channel.IsMuted;
            LastMessageId = channel.LastMessageId;
            LastMessageType = channel.LastMessageType;
            UnReadMessageCount = channel.UnReadMessageCount;
            ServerCreationTimeToken = channel.ServerCreationTimeToken;
            LocalCreationTimeToken = channel.LocalCreationTimeToken;
        }

        /// <summary>
        /// The header is the handle the caller passes in, not a value read from the channel. This
        /// is the only constructor that sets IsHidden, as the inverse of Visible, and
        /// CounterPartyUserId.
        /// </summary>
        public ChannelMenuChannelModel(PrivateMessageChannel channel,string networkUserHandle)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            HasUnreadMessages = channel.HasUnreadMessages;
            ChannelHeader = networkUserHandle;
            NetworkId = channel.NetworkId;
            ChannelType = typeof(PrivateMessageChannel);
            IsHidden = !channel.Visible;
            IsMuted = channel.IsMuted;
            CounterPartyUserId = channel.CounterPartyUserId;
            LastMessageId = channel.LastMessageId;
            LastMessageType = channel.LastMessageType;
            UnReadMessageCount = channel.UnReadMessageCount;
            ServerCreationTimeToken = channel.ServerCreationTimeToken;
            LocalCreationTimeToken = channel.LocalCreationTimeToken;
        }

        /// <summary>
        /// Same copy as the private group constructor, with the header taken from the group name.
        /// </summary>
        public ChannelMenuChannelModel(PublicGroupChannel channel)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            HasUnreadMessages = channel.HasUnreadMessages;
            ChannelHeader = channel.GroupName;
            NetworkId = channel.NetworkId;
            ChannelType = typeof(PublicGroupChannel);
            IsMuted = channel.IsMuted;
            LastMessageId = channel.LastMessageId;
            LastMessageType = channel.LastMessageType;
            UnReadMessageCount = channel.UnReadMessageCount;
            ServerCreationTimeToken = channel.ServerCreationTimeToken;
            LocalCreationTimeToken = channel.LocalCreationTimeToken;
        }

        /// <summary>
        /// The header is the patient name, and this is the only constructor that copies Flag; other
        /// kinds stay at Normal.
        /// </summary>
        public ChannelMenuChannelModel(PatientGroupChannel channel)
        {
            ChannelId = channel.Id;
            ServerChannelId = channel.ServerChannelId;
            HasUnreadMessages = channel.HasUnreadMessages;
            ChannelHeader = channel.PatientName;
            NetworkId = channel.NetworkId;
            ChannelType = typeof(PatientGroupChannel);
            IsMuted = channel.IsMuted;
            Flag = channel.Flag;
            LastMessageId = channel.LastMessageId;
            LastMessageType = channel.LastMessageType;
            UnReadMessageCount = channel.UnReadMessageCount;
            ServerCreationTimeToken = channel.ServerCreationTimeToken;
            LocalCreationTimeToken = channel.LocalCreationTimeToken;
        }

        public string NetworkId { get; }
        /// <summary>
        /// UnreadMessageHeader and UnreadMessageContent are set by no constructor and stay null
        /// until a caller assigns them.
        /// </summary>
        public string UnreadMessageHeader { get; set; }
        public string ChannelId { get; }
        public string ServerChannelId { get; set; }
        public bool HasUnreadMessages { get; set; }
        public string UnreadMessageContent { get; set; }
        public string ChannelHeader { get; set; }
        public bool IsHidden { get; set; }
        public bool IsMuted { get; set; }
        /// <summary>
        /// Get-only, so it can only be set by the private message constructor; other kinds keep
        /// null.
        /// </summary>
        public string CounterPartyUserId { get; }
        /// <summary>
        /// Compared with typeof(...) in the network's list properties, so changing it moves the
        /// entry from one list to another.
        /// </summary>
        public Type ChannelType { get; set; }
        public ChannelMenuNetworkModel Network { get; set; }
        public string LastMessageId { get; set; }
        public int LastMessageType { get; set; }
        public int UnReadMessageCount { get; set; }
        /// <summary>
        /// The two creation tokens are public fields rather than properties and are copied
        /// unchanged from the channel.
        /// </summary>
        public long ServerCreationTimeToken;
        public long LocalCreationTimeToken;
        public PatientCasePriorityFlags Flag { get; set; } = PatientCasePriorityFlags.Normal;

        /// <summary>
        /// The first value assigned wins: with ServerChannelId "a", a call passing "b" keeps "a".
        /// Only null counts as unset, so an empty string is kept and never replaced.
        /// </summary>
        public void UpdateServerChannelId(string serverChannelId)
        {
            if (ServerChannelId == null)
                ServerChannelId = serverChannelId;
        }
    }

    public class ChannelMenuNetworkModel
    {
        public ChannelMenuNetworkModel(string name, string id)
        {
            // Created once and get-only; adding through AddChannel rather than Channels.Add keeps
            // each entry's Network reference set.
            Channels = new List<ChannelMenuChannelModel>();
            Name = name;
            Id = id;
        }

        public string Name { get; set; }
        public string Id { get; set; }
        public List<ChannelMenuChannelModel> Channels { get; }

        /// <summary>
        /// No duplicate check and no removal from a previous network, so adding the same entry
        /// twice lists it twice and Network ends up pointing at the last network it was added to.
        /// </summary>
        public void AddChannel(ChannelMenuChannelModel channelMenuChannelModel)
        {
            Channels.Add(channelMenuChannelModel);
            channelMenuChannelModel.Network = this;
        }

        /// <summary>
        /// Ordered by ChannelHeader with the default string comparer; entries with a null header
        /// sort first.
        /// </summary>
        public List<ChannelMenuChannelModel> UnreadChannels => Channels.Where(n => n.HasUnreadMessages).OrderBy(n => n.ChannelHeader).ToList();

        /// <summary>
        /// Hidden private message entries are left out here but still count in UnreadChannels and
        /// HasUnreadChannels.
        /// </summary>
        public List<ChannelMenuChannelModel> PrivateMessageChannels => Channels.Where(n => n.ChannelType == typeof(PrivateMessageChannel) && n.IsHidden == false).OrderBy(n => n.ChannelHeader).ToList();
        public List<ChannelMenuChannelModel> PrivateGroupChannels => Channels.Where(n => n.ChannelType == typeof(PrivateGroupChannel)).OrderBy(n => n.ChannelHeader).ToList();
        public List<ChannelMenuChannelModel> PublicGroupChannels => Channels.Where(n => n.ChannelType == typeof(PublicGroupChannel)).OrderBy(n => n.ChannelHeader).ToList();
        public List<ChannelMenuChannelModel> PatientGroupChannels => Channels.Where(n => n.ChannelType == typeof(PatientGroupChannel)).OrderBy(n => n.ChannelHeader).ToList();
        /// <summary>
        /// Uses the HasUnreadMessages flag, not UnReadMessageCount.
        /// </summary>
        public bool HasUnreadChannels => Channels.Any(n => n.HasUnreadMessages);
    }

}

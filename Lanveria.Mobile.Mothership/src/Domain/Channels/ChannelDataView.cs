/*
 * Lookup and deletion contract for channels, plus the channel subtypes: group, user, broadcast and
 * acknowledgement channels.
 */
using System;
using System.Collections.Generic;

namespace Lanveria.Mobile.Mothership.Domain.Channels
{
    public interface ChannelDataView
    {
        Channel GetByServerChannelId(string serverChannelId);

        Channel GetById(string channelId);

        /// <summary>
        /// Returns the runtime Type, letting callers choose which channel subtype to handle.
        /// </summary>
        Type GetChannelTypeById(string channelId);

        Type GetChannelTypeByServerChannelId(string serverChannelId);

        string GetChannelEncryptionKeyByServerChannelId(string serverChannelId);

        List<Channel> GetAllChannels();

        List<Channel> GetAllInitializedChannels();

        void DeleteChannel(string serverChannelId);
    }

    /// <summary>
    /// Represents a way to communicate with other people.
    /// </summary>
    public interface GroupChannel : Channel
    {
        string GroupName { get; }
    }

    /// <summary>
    /// Represents a way to communicate with another person.
    /// </summary>
    public interface UserChannel : Channel
    {
        /// <summary>
        /// Redeclares Channel.HasUnreadMessages with the same signature; this declaration is the
        /// one bound through a UserChannel reference.
        /// </summary>
        bool HasUnreadMessages { get; }

        void Read();

        string ServerAcknowledgementChannelId { get; }

        /// <summary>
        /// Mute and Unmute call a server endpoint through the given API client and token, returning
        /// an awaited success flag.
        /// </summary>
        global::System.Threading.Tasks.Task<bool> Mute(Infrastructure.WebServices.ApiClient apiClient, string endpoint, string apiToken);

        global::System.Threading.Tasks.Task<bool> Unmute(Infrastructure.WebServices.ApiClient apiClient, string endpoint, string apiToken);

        int PendingHistoryReload { get; set; }
    }

    /// <summary>
    /// Represents a Broadcast Channel
    /// </summary>
    public interface BroadcastChannel : Channel
    {
        string ServerBroadcastChannelId { get; }
    }

    public interface AckChannel: Channel
    {
        string ServerAcknowledgementChannelId { get; }
    }
}

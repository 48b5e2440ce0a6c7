/*
 * Models a public group channel in memory. It is built either from fresh values or from a stored
 * PublicGroupChannelRecord. It keeps its unread and last-message state current as messages arrive,
 * and it asks the server to mute or unmute the channel. Write permission is read from a bitmap
 * that the server sends. Read, SetReadCount and IgnoreUnread change only local state, while Mute
 * and Unmute set IsMuted only after the server answers with a success status.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public class PublicGroupChannel : Channel, GroupChannel, UserChannel
    {
        /// <summary>
        /// A new channel starts with no unread messages, not muted, a zero history-reload count and
        /// no last message; PermissionsMap stays null unless it is given.
        /// </summary>
        public PublicGroupChannel(string id, string networkId, string serverChannelId, string encryptionKey,
            string groupName, string topic, long localCreationTimeToken, long serverCreationTimeToken,
            int? permissionsMap = null)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            EncryptionKey = encryptionKey;
            GroupName = groupName;
            Topic = topic;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
            PermissionsMap = permissionsMap;
        }

        /// <summary>
        /// Copies every stored column back, including unread, mute and last-message state.
        /// MemberCount has no column in the record, so it starts at zero.
        /// </summary>
        public PublicGroupChannel(PublicGroupChannelRecord record)
        {
            Id = record.Id;
            NetworkId = record.NetworkId;
            ServerChannelId = record.ServerChannelId;
            EncryptionKey = record.EncryptionKey;
            GroupName = record.GroupName;
            Topic = record.Topic;
            HasUnreadMessages = record.HasUnreadMessages;
            IsMuted = record.IsMuted;
            LocalCreationTimeToken = record.LocalCreationTimeToken;
            ServerCreationTimeToken = record.ServerCreationTimeToken;
            PendingHistoryReload = record.PendingHistoryReload;
            PermissionsMap = record.PermissionsMap;
            UnReadMessageCount = record.UnReadMessageCount;
            LastMessageId = record.LastMessageId;
            LastMessageType = record.LastMessageType;
        }

        public string Id { get; private set; }

        public string NetworkId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string EncryptionKey { get; set; }

        public string GroupName { get; set; }

        public string Topic { get; set; }

        /// <summary>
        /// Bitmap of the local user's <see cref="PublicGroupPermissions"/>; null until the server has sent it.
        /// </summary>
        public int? PermissionsMap { get; private set; }

        public bool HasUnreadMessages { get; private set; }

        /// <summary>
        /// A public group has no acknowledgement channel.
        /// </summary>
        public string ServerAcknowledgementChannelId => null;

        /// <summary>
        /// The setter is public, so callers can change IsMuted without asking the server, unlike
        /// Mute and Unmute.
        /// </summary>
        public bool IsMuted { get; set; }

        public bool IsOpenForCommunication => true;

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public int MemberCount { get; set; }

        public int UnReadMessageCount { get; set; }

        public string LastMessageId { get; set; }

        public int LastMessageType { get; set; }

        /// <summary>
        /// Replaces the map outright; passing null makes HasWriteAccess return false.
        /// </summary>
        public void SetPermissionMap(int? permissionsMap)
        {
            PermissionsMap = permissionsMap;
        }

        /// <summary>
        /// Treats a null map as zero and tests the bit at the position given by
        /// PublicGroupPermissions.Write. Example: if Write were 1, the mask is 2, so a map of 3
        /// gives true and a map of 1 gives false.
        /// </summary>
        public bool HasWriteAccess()
        {
            return ((PermissionsMap ?? 0) & (1 << (int)PublicGroupPermissions.Write)) > 0;
        }

        public void Read()
        {
            HasUnreadMessages = false;
            UnReadMessageCount = 0;
        }

        /// <summary>
        /// The flag follows the count: 0 clears HasUnreadMessages, and any other value, negative
        /// included, sets it.
        /// </summary>
        public void SetReadCount(int unreadcount)
        {
            UnReadMessageCount = unreadcount;
            HasUnreadMessages = unreadcount != 0;
        }

        /// <summary>
        /// Clears only the flag and keeps UnReadMessageCount, unlike Read, which resets both.
        /// </summary>
        public void IgnoreUnread()
        {
            HasUnreadMessages = false;
        }

        /// <summary>
        /// Only messages from other users mark the channel unread and raise the count. When
        /// updateLastmessage is set, the message's type picks the stored code: text 1, media 2,
        /// interactive 4, contact sharing 5. Any other type leaves LastMessageId and
        /// LastMessageType as they were.
        /// </summary>
        public void ReceiveMessage(ChannelMessage channelMessage, bool updateLastmessage, bool messageFromOtherUsers)
        {
            if (messageFromOtherUsers)
            {
                HasUnreadMessages = true;
                UnReadMessageCount++;
            }

            if (updateLastmessage)
            {
                // The four checks are separate ifs, so a message that matches more than one type
                // ends up with the code of the last match.
                if (channelMessage is ChannelTextMessage)
                {
                    LastMessageType = 1;
                    LastMessageId = channelMessage.Id;
                }

                if (channelMessage is ChannelMediaMessage)
                {
                    LastMessageType = 2;
                    LastMessageId = channelMessage.Id;
                }

                if (channelMessage is ChannelContactSharingMessage)
                {
                    LastMessageType = 5;
                    LastMessageId = channelMessage.Id;
                }

                if (channelMessage is ChannelInteractiveMessage)
                {
                    LastMessageType = 4;
                    LastMessageId = channelMessage.Id;
                }
            }
        }

        /// <summary>
        /// Mute and Unmute both go through MuteUnmute and differ only in the flag they send.
        /// </summary>
        public async Task<bool> Mute(ApiClient apiClient, string endpoint, string apiToken)
        {
            return await MuteUnmute(apiClient, endpoint, apiToken, true);
        }

        public async Task<bool> Unmute(ApiClient apiClient, string endpoint, string apiToken)
        {
            return await MuteUnmute(apiClient, endpoint, apiToken, false);
        }

        /// <summary>
        /// Builds and encodes a MuteChannelRequestMessage for this channel and posts it with the
        /// given token. Returns whether the response had a success status; any exception is logged
        /// and reported as false.
        /// </summary>
        private async Task<bool> MuteUnmute(ApiClient apiClient, string endpoint, string apiToken, bool mute)
        {
            try
            {
                var message = new MuteChannelRequestMessage
                {
                    NetworkId = NetworkId,
                    ServerChannelId = ServerChannelId,
                    Mute = mute
                }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                // On a failed response or an exception, IsMuted keeps its previous value.
                if (response.IsSuccessStatusCode)
                    IsMuted = mute;

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }
    }
}

/*
 * Holds one private group's local state and sends its requests to the server. A channel made
 * locally starts in Unknown; Open posts the open request and moves it to Pending; Establish stores
 * the server's channel ids and key and moves it to Established; Initialized moves it to
 * EstablishedAndInitialized. Every state change goes through SetState, which raises
 * OnStateChanged. The member, admin, rename, topic and mute operations each encode a request
 * object and post it through ApiClient.PostAsyncWithRetry to a caller-supplied endpoint. A channel
 * can also be rebuilt from a stored PrivateGroupChannelRecord, and ReceiveMessage keeps the unread
 * count and last message current.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure.Communication;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannel : Channel, UserChannel, AckChannel, BroadcastChannel, GroupChannel
    {
        /// <summary>
        /// Sets nothing, so State stays Unknown, the enum's default value.
        /// </summary>
        public PrivateGroupChannel()
        {
        }

        /// <summary>
        /// Sets only the three ids. State stays Unknown and both creation time tokens stay 0.
        /// </summary>
        public PrivateGroupChannel(string id, string networkId, string serverChannelId)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
        }

        public string Id { get; private set; }

        public string NetworkId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string EncryptionKey { get; private set; }

        public string GroupName { get; private set; }

        public string Topic { get; private set; }

        public bool HasUnreadMessages { get; private set; }

        public string ServerAcknowledgementChannelId { get; set; }

        public string ServerBroadcastChannelId { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public int MemberCount { get; set; }

        public PrivateGroupChannelState State { get; private set; }

        public event Action<PrivateGroupChannelState> OnStateChanged;

        /// <summary>
        /// False while Unknown or Pending; true in either established state.
        /// </summary>
        public bool IsOpenForCommunication => State == PrivateGroupChannelState.Established ||
                                              State == PrivateGroupChannelState.EstablishedAndInitialized;
        public int UnReadMessageCount { get; set; }
        public string LastMessageId { get; set; }
        /// <summary>
        /// ReceiveMessage sets this code: 1 for text, 2 for media, 4 for interactive and 5 for
        /// contact-sharing messages.
        /// </summary>
        public int LastMessageType { get; set; }

        /// <summary>
        /// Rebuilds a channel from its stored row; the row's Purpose column becomes Topic.
        /// </summary>
        public PrivateGroupChannel(PrivateGroupChannelRecord record)
        {
            Id = record.Id;
            NetworkId = record.NetworkId;
            GroupName = record.GroupName;
            Topic = record.Purpose;
            EncryptionKey = record.EncryptionKey;
            ServerChannelId = record.ServerChannelId;
            HasUnreadMessages = record.HasUnreadMessages;
            ServerAcknowledgementChannelId = record.ServerAcknowledgementChannelId;
            ServerBroadcastChannelId = record.ServerBroadcastChannelId;
            // The state is stored as the enum member's name, so "Pending" parses to Pending.
            // Enum.Parse throws if the text is null or matches no member.
            State = (PrivateGroupChannelState)Enum.Parse(typeof(PrivateGroupChannelState), record.ChannelState);
            IsMuted = record.IsMuted;
            LocalCreationTimeToken = record.LocalCreationTimeToken;
            ServerCreationTimeToken = record.ServerCreationTimeToken;
            PendingHistoryReload = record.PendingHistoryReload;
            MemberCount = record.MemberCount;
            UnReadMessageCount = record.UnReadMessageCount;
            LastMessageId = record.LastMessageId;
            LastMessageType = record.LastMessageType;
        }

        /// <summary>
        /// Starts a channel created on this device, in state Unknown. LocalCreationTimeToken comes
        /// from DateTimeHelper's Unix timestamp for the current local time, cast to long.
        /// </summary>
        public PrivateGroupChannel(string id, string networkId, string groupName, string topic)
        {
            Id = id;
            NetworkId = networkId;
            GroupName = groupName;
            Topic = topic;
            State = PrivateGroupChannelState.Unknown;
            LocalCreationTimeToken = (long)DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);
        }

        public void SetGroupName(string groupName)
        {
            GroupName = groupName;
        }

        public void SetTopic(string purpose)
        {
            Topic = purpose;
        }

        /// <summary>
        /// Clears both the unread flag and the count.
        /// </summary>
        public void Read()
        {
            HasUnreadMessages = false;
            UnReadMessageCount = 0;
        }

        /// <summary>
        /// The flag follows the count: 3 sets it true and 0 sets it false. Any nonzero count,
        /// including a negative one, counts as unread.
        /// </summary>
        public void SetReadCount(int unreadcount)
        {
            UnReadMessageCount = unreadcount;
            HasUnreadMessages = unreadcount != 0;
        }

        /// <summary>
        /// Clears only the flag and leaves UnReadMessageCount unchanged, so the count can stay
        /// nonzero while HasUnreadMessages is false.
        /// </summary>
        public void IgnoreUnread()
        {
            HasUnreadMessages = false;
        }

        /// <summary>
        /// Adds members one at a time and returns false at the first failure. Members added before
        /// that failure stay added. An empty sequence returns true.
        /// </summary>
        public async Task<bool> AddMembers(ApiClient apiClient, string endpoint,
            IEnumerable<PrivateGroupChannelMember> userIds, string apiToken)
        {
            foreach (PrivateGroupChannelMember userId in userIds)
            {
                if (!await AddMember(apiClient, endpoint, userId.UserId, userId.IsAdmin, apiToken))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Success is judged only by the HTTP status; the response body is not read. An invalid
        /// endpoint or an exception from the client propagates to the caller, because this method
        /// has no try/catch.
        /// </summary>
        public async Task<bool> AddMember(ApiClient apiClient, string endpoint, string userId, bool isAdmin,
            string apiToken)
        {
            var message = new PrivateGroupJoinRequestMessage
            {
                NetworkId = NetworkId,
                UserId = userId,
                IsAdmin = isAdmin,
                ServerChannelId = ServerChannelId
            }.EncodeMessage();

            var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, apiToken: apiToken);


            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Returns one result for each user it tried. A FailedConnection stops the loop, but
        /// FailedMemberNotFound does not. For users [a, b, c] where b fails to connect, the list
        /// holds results for a and b only.
        /// </summary>
        public async Task<List<RemoveMemberResult>> RemoveMembers(ApiClient apiClient, string endpoint,
            IEnumerable<string> userIds, string apiToken)
        {
            var results = new List<RemoveMemberResult>();

            foreach (string userId in userIds)
            {
                var result = await RemoveMember(apiClient, endpoint, userId, apiToken);

                results.Add(result);

                if (result.Result == RemoveMemberResult.Results.FailedConnection)
                    break;
            }

            return results;
        }

        /// <summary>
        /// Unlike the add and promote calls, this decodes the response body once the HTTP status is
        /// a success.
        /// </summary>
        public async Task<RemoveMemberResult> RemoveMember(ApiClient apiClient, string endpoint, string userId,
            string apiToken)
        {
            var message = new PrivateGroupLeaveRequestMessage
            {
                NetworkId = NetworkId,
                UserId = userId,
                ServerChannelId = ServerChannelId
            }.EncodeMessage();

            var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, apiToken: apiToken);

            if (!response.IsSuccessStatusCode)
                return new RemoveMemberResult(userId, RemoveMemberResult.Results.FailedConnection);

            var decodedMessage = response.Response.DecodeMessage<ResponseMessageBase>();

            // An "unknown_member" error maps to FailedMemberNotFound. Any other error is reported
            // as FailedConnection, which also stops RemoveMembers.
            if (decodedMessage.HasErrors() && decodedMessage.Errors.Any(n => n.Error == "unknown_member"))
                return new RemoveMemberResult(userId, RemoveMemberResult.Results.FailedMemberNotFound);
            else if (decodedMessage.HasErrors())
                return new RemoveMemberResult(userId, RemoveMemberResult.Results.FailedConnection);
            else
                return new RemoveMemberResult(userId, RemoveMemberResult.Results.Success);
        }

        /// <summary>
        /// Promotes users in order and returns false at the first failure, with no rollback of
        /// earlier promotions. An empty sequence returns true.
        /// </summary>
        public async Task<bool> PromoteMembersToAdmin(ApiClient apiClient, string endpoint,
            IEnumerable<string> userIds, string apiToken)
        {
            foreach (string userId in userIds)
            {
                if (!await PromoteMemberToAdmin(apiClient, endpoint, userId, apiToken))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the HTTP success status only; it neither decodes the body nor catches
        /// exceptions.
        /// </summary>
        public async Task<bool> PromoteMemberToAdmin(ApiClient apiClient, string endpoint, string userId,
            string apiToken)
        {
            var message = new PrivateGroupPromoteAdminRequestMessage
            {
                NetworkId = NetworkId,
                UserId = userId,
                ServerChannelId = ServerChannelId
            };

            string encodedMessage = message.EncodeMessage();

            var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), encodedMessage, apiToken: apiToken);


            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Demotes admins in order and returns false at the first failure. Earlier demotions stand,
        /// and an empty sequence returns true.
        /// </summary>
        public async Task<bool> DemoteAdmins(ApiClient apiClient, string endpoint,
            IEnumerable<string> userIds, string apiToken)
        {
            foreach (string userId in userIds)
            {
                if (!await DemoteAdmin(apiClient, endpoint, userId, apiToken))
                    return false;
            }

            return true;
        }

        public async Task<bool> DemoteAdmin(ApiClient apiClient, string endpoint, string userId, string apiToken)
        {
            var message = new PrivateGroupDemoteAdminRequestMessage
            {
                NetworkId = NetworkId,
                UserId = userId,
                ServerChannelId = ServerChannelId
            }.EncodeMessage();

            var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, apiToken: apiToken);

            return response.IsSuccessStatusCode;
        }

        /// <summary>
        /// Sends the open request and moves to Pending only when the HTTP status is a success.
        /// Failures and exceptions, including a null members list, return false and leave the state
        /// unchanged.
        /// </summary>
        public async Task<bool> Open(List<PrivateGroupChannelMember> members, ApiClient apiClient, string endpoint,
            string userId,
            string apiToken)
        {
            try
            {
                // Every member goes into UserIds, and admins also go into AdminIds. Members [(u1,
                // admin), (u2, not admin)] give UserIds [u1, u2] and AdminIds [u1]. The local Id
                // is sent as MessageCorrelationId.
                var message =
                    new OpenPrivateGroupChannelRequestMessage
                    {
                        NetworkId = NetworkId,
                        UserIds = members.Select(n => n.UserId).ToList(),
                        AdminIds = members.Where(n => n.IsAdmin).Select(n => n.UserId).ToList(),
                        MessageCorrelationId = Id,
                        GroupName = GroupName,
                        Purpose = Topic
                    }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, apiToken: apiToken);

                if (!response.IsSuccessStatusCode)
                    return false;


                SetState(PrivateGroupChannelState.Pending);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// SetState runs first, so OnStateChanged handlers still see the old server ids, key and
        /// mute flag.
        /// </summary>
        public void Establish(string serverChannelId, string acknowledgementServerChannelId,
            string broadcastServerChannelId, string encryptionKey, long serverCreationTimeToken, bool isMuted)
        {
            SetState(PrivateGroupChannelState.Established);
            ServerAcknowledgementChannelId = acknowledgementServerChannelId;
            ServerChannelId = serverChannelId;
            ServerBroadcastChannelId = broadcastServerChannelId;
            EncryptionKey = encryptionKey;
            ServerCreationTimeToken = serverCreationTimeToken;
            IsMuted = isMuted;
        }

        /// <summary>
        /// The token is stored before SetState, so handlers already see the new value.
        /// </summary>
        public void Initialized(long localCreationTimeToken)
        {
            LocalCreationTimeToken = localCreationTimeToken;
            SetState(PrivateGroupChannelState.EstablishedAndInitialized);
        }

        /// <summary>
        /// Only messages from other users raise the unread count. The last-message fields change
        /// only when updateLastmessage is true and the message matches one of the four types below.
        /// An unmatched type leaves them as they were.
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
                // These checks are separate ifs, not else-ifs, so a message matching several types
                // ends with the code of the last match.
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
        /// Handlers run synchronously with the new state. With no subscribers, the null-conditional
        /// call does nothing.
        /// </summary>
        private void SetState(PrivateGroupChannelState state)
        {
            State = state;
            OnStateChanged?.Invoke(state);
        }

        /// <summary>
        /// Sends a request only for a value that differs from the current one, using ordinal string
        /// comparison; the rename goes first, then the topic. GroupName and Topic are not changed
        /// here, since SetGroupName and SetTopic do that. If the rename succeeds and the topic
        /// change then fails, the result is false even though the server already has the new name.
        /// </summary>
        public async Task<bool> UpdateFields(ApiClient apiClient, string renamePrivateGroupEndpoint,
            string updatePrivateGroupTopicEndpoint, string groupName, string topic,
            string apiToken)
        {
            try
            {
                if (groupName != GroupName)
                {
                    var renameGroupMessage = new PrivateGroupRenameRequestMessage
                    {
                        NetworkId = NetworkId,
                        GroupName = groupName,
                        ServerChannelId = ServerChannelId
                    }.EncodeMessage();

                    var response = await apiClient.PostAsyncWithRetry(
                        new Uri(renamePrivateGroupEndpoint), renameGroupMessage, apiToken: apiToken);

                    if (!response.IsSuccessStatusCode)
                        return false;
                }

                if (topic != Topic)
                {
                    var updateGroupTopicMessage = new PrivateGroupChangeTopicRequestMessage
                    {
                        NetworkId = NetworkId,
                        Topic = topic,
                        ServerChannelId = ServerChannelId
                    }.EncodeMessage();

                    var response = await apiClient.PostAsyncWithRetry(
                        new Uri(updatePrivateGroupTopicEndpoint), updateGroupTopicMessage, apiToken: apiToken);

                    if (!response.IsSuccessStatusCode)
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        public async Task<bool> Mute(ApiClient apiClient, string endpoint, string apiToken)
        {
            return await MuteUnmute(apiClient, endpoint, apiToken, true);
        }

        public async Task<bool> Unmute(ApiClient apiClient, string endpoint, string apiToken)
        {
            return await MuteUnmute(apiClient, endpoint, apiToken, false);
        }

        /// <summary>
        /// IsMuted changes only after a successful HTTP status. Errors and exceptions return false
        /// and leave it as it was.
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

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, apiToken: apiToken);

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

        /// <summary>
        /// Unknown is first, so it is the default value. Records store these members by name, which
        /// Enum.Parse relies on when a channel is rebuilt.
        /// </summary>
        public enum PrivateGroupChannelState
        {
            Unknown,
            Pending,
            Established,
            EstablishedAndInitialized
        }

        /// <summary>
        /// Per-user outcome of RemoveMember. RemoveMembers collects these in request order.
        /// </summary>
        public class RemoveMemberResult
        {
            public RemoveMemberResult(string userId, Results result)
            {
                UserId = userId;
                Result = result;
            }

            public string UserId { get; }

            public Results Result { get; }

            public enum Results
            {
                Success,
                FailedConnection,
                FailedMemberNotFound,
            }
        }
    }
}

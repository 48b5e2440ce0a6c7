/*
 * Models a one-to-one message channel between UserId and CounterPartyUserId that moves through
 * PrivateMessageChannelState. Open posts a request and sets Pending, Establish stores the server
 * ids and key and sets Established, and Initialized sets EstablishedAndInitialized. Each of these
 * state changes raises OnStateChanged through SetState. Unread state and the last message are
 * tracked in memory by ReceiveMessage, Read, SetReadCount and IgnoreUnread, and IsMuted follows
 * the result of a server request. A channel can also be rebuilt from a
 * PrivateMessageChannelRecord, which restores every field without raising the event.
 */
using Lanveria.Mobile.Mothership.Domain.ChannelMessages;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.ContactSharing;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.InteractiveMessage;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Media;
using Lanveria.Mobile.Mothership.Domain.ChannelMessages.Text;
using Lanveria.Mobile.Mothership.Helpers;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;
using Lanveria.Mobile.Mothership.Infrastructure.WebServices;
using System;
using System.Threading.Tasks;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateMessage
{
    public class PrivateMessageChannel : Channel, UserChannel, AckChannel
    {
        /// <summary>
        /// New channels created through this constructor start in state Unknown.
        /// </summary>
        public PrivateMessageChannel(string id, string networkId, string userId, string counterPartyUserId,
            bool visible)
            : this(id, networkId, userId, counterPartyUserId, PrivateMessageChannelState.Unknown, visible)
        {
        }

        /// <summary>
        /// Assigns State directly rather than through SetState, so no OnStateChanged event is
        /// raised during construction. LocalCreationTimeToken comes from the current local time via
        /// DateTimeHelper, and the cast to long drops any fractional part.
        /// </summary>
        public PrivateMessageChannel(string id, string networkId, string userId, string counterPartyUserId,
            PrivateMessageChannelState state, bool visible)
        {
            Id = id;
            NetworkId = networkId;
            UserId = userId;
            CounterPartyUserId = counterPartyUserId;
            State = state;
            Visible = visible;
            LocalCreationTimeToken = (long)DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);
        }

        /// <summary>
        /// Restores a stored channel without recomputing its time tokens; Visible is the inverse of
        /// the record's IsHidden. Enum.Parse needs ChannelState to name a
        /// PrivateMessageChannelState member, such as "Established"; any other text throws
        /// ArgumentException, and null throws ArgumentNullException.
        /// </summary>
        public PrivateMessageChannel(PrivateMessageChannelRecord record)
        {
            Id = record.Id;
            NetworkId = record.NetworkId;
            UserId = record.UserId;
            CounterPartyUserId = record.CounterPartyUserId;
            ServerChannelId = record.ServerChannelId;
            ServerAcknowledgementChannelId = record.ServerAcknowledgementChannelId;
            EncryptionKey = record.EncryptionKey;
            HasUnreadMessages = record.HasUnreadMessages;
            Visible = !record.IsHidden;
            State = (PrivateMessageChannelState)Enum.Parse(typeof(PrivateMessageChannelState), record.ChannelState);
            IsMuted = record.IsMuted;
            LocalCreationTimeToken = record.LocalCreationTimeToken;
            ServerCreationTimeToken = record.ServerCreationTimeToken;
            PendingHistoryReload = record.PendingHistoryReload;
            UnReadMessageCount = record.UnReadMessageCount;
            LastMessageId = record.LastMessageId;
            LastMessageType = record.LastMessageType;
        }

        public string Id { get; private set; }

        public string NetworkId { get; private set; }

        public string UserId { get; private set; }

        public string CounterPartyUserId { get; private set; }

        /// <summary>
        /// Null until Establish runs or a record supplies it; MuteUnmute sends it to the server as
        /// it stands.
        /// </summary>
        public string ServerChannelId { get; private set; }

        public string ServerAcknowledgementChannelId { get; private set; }

        public string EncryptionKey { get; private set; }

        public bool HasUnreadMessages { get; private set; }

        public bool Visible { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public int MemberCount => 2;

        public PrivateMessageChannelState State { get; private set; }

        public event Action<PrivateMessageChannelState> OnStateChanged;

        /// <summary>
        /// Only the two established states count as open; Unknown and Pending do not.
        /// </summary>
        public bool IsOpenForCommunication => State == PrivateMessageChannelState.Established ||
                                              State == PrivateMessageChannelState.EstablishedAndInitialized;
        public int UnReadMessageCount { get; set; }
        public string LastMessageId { get; set; }
        public int LastMessageType { get; set; }

        /// <summary>
        /// Clears both the flag and the count.
        /// </summary>
        public void Read()
        {
            HasUnreadMessages = false;
            UnReadMessageCount = 0;
        }

        /// <summary>
        /// The flag follows the count: 3 sets it true and 0 sets it false; any non-zero value, a
        /// negative one included, counts as unread.
        /// </summary>
        public void SetReadCount(int unreadcount)
        {
            UnReadMessageCount = unreadcount;
            HasUnreadMessages = unreadcount != 0;
        }

        /// <summary>
        /// Clears only the flag and leaves UnReadMessageCount as it was, unlike Read.
        /// </summary>
        public void IgnoreUnread()
        {
            HasUnreadMessages = false;
        }

        /// <summary>
        /// Asks the server to open a channel with CounterPartyUserId. Returns true and moves to
        /// Pending only on a success status; a failure status returns false and leaves the state
        /// unchanged. Any exception, including a malformed endpoint rejected by the Uri
        /// constructor, is logged and returns false.
        /// </summary>
        public async Task<bool> Open(ApiClient apiClient, string endpoint, string apiToken)
        {
            try
            {
                var message =
                    new OpenPrivateMessageChannelRequestMessage
                    {
                        NetworkId = NetworkId,
                        UserId = CounterPartyUserId
                    }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                if (!response.IsSuccessStatusCode)
                    return false;


                SetState(PrivateMessageChannelState.Pending);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// The state changes first, so OnStateChanged handlers run before the server ids, key and
        /// server time token below are stored, and they still see the old values.
        /// </summary>
        public void Establish(string serverChannelId, string acknowledgementServerChannelId, string encryptionKey,
            long serverCreationTimeToken)
        {
            SetState(PrivateMessageChannelState.Established);
            ServerAcknowledgementChannelId = acknowledgementServerChannelId;
            ServerChannelId = serverChannelId;
            EncryptionKey = encryptionKey;
            ServerCreationTimeToken = serverCreationTimeToken;
        }

        /// <summary>
        /// Here the time token is stored before the state change, so handlers already see the new
        /// LocalCreationTimeToken.
        /// </summary>
        public void Initialized(long localCreationTimeToken)
        {
            LocalCreationTimeToken = localCreationTimeToken;
            SetState(PrivateMessageChannelState.EstablishedAndInitialized);
        }

        /// <summary>
        /// Unread counters rise only for messages from other users. With updateLastmessage set, the
        /// message id and a type code are recorded: 1 for text, 2 for media, 5 for contact sharing
        /// and 4 for interactive; any other message type leaves both unchanged. For example, a text
        /// from the other user with updateLastmessage true sets HasUnreadMessages, adds one to the
        /// count and sets LastMessageType to 1.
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


                // These checks are separate ifs, not else-ifs, so a message that matches several
                // types ends up with the code of the last match.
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
        /// Every state change after construction goes through here to raise OnStateChanged; the
        /// event is skipped when no handler is attached.
        /// </summary>
        private void SetState(PrivateMessageChannelState state)
        {
            State = state;
            OnStateChanged?.Invoke(state);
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
        /// Sends a mute or unmute request for ServerChannelId and updates IsMuted only on a success
        /// status, so a failed or throwing request leaves the local flag as it was; exceptions are
        /// logged and return false.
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
        /// Unknown is set by the first constructor, Pending by Open, Established by Establish and
        /// EstablishedAndInitialized by Initialized; a record can restore any of them by name.
        /// </summary>
        public enum PrivateMessageChannelState
        {
            Unknown,
            Pending,
            Established,
            EstablishedAndInitialized
        }
    }
}

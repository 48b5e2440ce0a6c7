/*
 * Models a patient case group channel on the device. It holds local and server identifiers, the
 * encryption key, patient name, identifiers, details and HL7 data, mute and priority flags, unread
 * counters and the last message seen. It is built either from a stored PatientGroupChannelRecord
 * or from fresh values with state Unknown. The server-facing methods encode a request message,
 * post it through ApiClient.PostAsyncWithRetry with the same retry arguments, log any exception
 * and report failure instead of throwing. Open and ReOpen move the state to Pending, Establish to
 * Established and Initialized to EstablishedAndInitialized; only the last two count as open for
 * communication.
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

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannel : Channel, UserChannel, AckChannel, BroadcastChannel, GroupChannel
    {
        /// <summary>
        /// Leaves State at Unknown, the enum's first and default member. Every other field is null,
        /// zero or false, except Flag, which starts at Normal.
        /// </summary>
        public PatientGroupChannel(string id, string networkId)
        {
            Id = id;
            NetworkId = networkId;
        }

        public string Id { get; private set; }

        public string NetworkId { get; private set; }

        public string ServerChannelId { get; private set; }

        public string EncryptionKey { get; private set; }

        public string PatientName { get; private set; }

        /// <summary>
        /// Same value as PatientName; the channel keeps no separate group name.
        /// </summary>
        public string GroupName => PatientName;

        public string PatientIdentifiers { get; private set; }

        public string PatientDetails { get; private set; }

        public string HL7Data { get; private set; }

        public bool HasUnreadMessages { get; private set; }

        /// <summary>
        /// Filled by Establish from the server's ids and restored by the record constructor.
        /// </summary>
        public string ServerAcknowledgementChannelId { get; set; }

        public string ServerBroadcastChannelId { get; set; }

        public bool IsMuted { get; set; }

        public long LocalCreationTimeToken { get; set; }

        public long ServerCreationTimeToken { get; set; }

        public int PendingHistoryReload { get; set; }

        public int MemberCount { get; set; }

        /// <summary>
        /// Starts at Normal and stays there when a stored or given flag string is null or empty.
        /// </summary>
        public PatientCasePriorityFlags Flag { get; set; } = PatientCasePriorityFlags.Normal;

        public string LastUpdatedByUserId { get; private set; }

        public long LastUpdatedTimeStamp { get; private set; }

        public PatientGroupChannelState State { get; private set; }

        /// <summary>
        /// False for Unknown and Pending, so a channel that has been asked to open but is not yet
        /// established does not count as open.
        /// </summary>
        public bool IsOpenForCommunication => State == PatientGroupChannelState.Established ||
                                              State == PatientGroupChannelState.EstablishedAndInitialized;
        public int UnReadMessageCount { get; set; }
        public string LastMessageId { get; set; }
        /// <summary>
        /// Codes written by ReceiveMessage: 1 text, 2 media, 4 interactive, 5 contact sharing.
        /// Other message types leave it unchanged.
        /// </summary>
        public int LastMessageType { get; set; }

        /// <summary>
        /// Restores a stored channel. Enum.Parse reads the stored state by member name or number
        /// and throws when the string matches no member, so a bad record fails construction.
        /// </summary>
        public PatientGroupChannel(PatientGroupChannelRecord record)
        {
            Id = record.Id;
            NetworkId = record.NetworkId;
            PatientName = record.PatientName;
            PatientIdentifiers = record.PatientIdentifiers;
            PatientDetails = record.PatientDetails;
            HL7Data = record.HL7Data;
            EncryptionKey = record.EncryptionKey;
            ServerChannelId = record.ServerChannelId;
            HasUnreadMessages = record.HasUnreadMessages;
            ServerAcknowledgementChannelId = record.ServerAcknowledgementChannelId;
            ServerBroadcastChannelId = record.ServerBroadcastChannelId;
            State = (PatientGroupChannelState)Enum.Parse(typeof(PatientGroupChannelState), record.ChannelState);
            IsMuted = record.IsMuted;
            LocalCreationTimeToken = record.LocalCreationTimeToken;
            ServerCreationTimeToken = record.ServerCreationTimeToken;
            PendingHistoryReload = record.PendingHistoryReload;
            // Goes through SetFlag so that an empty stored flag keeps the Normal default instead
            // of failing to parse.
            SetFlag(record.Flag);
            LastUpdatedByUserId = record.LastUpdatedByUserId;
            LastUpdatedTimeStamp = record.LastUpdatedTimeStamp;
            UnReadMessageCount = record.UnReadMessageCount;
            LastMessageId = record.LastMessageId;
            LastMessageType = record.LastMessageType;
        }

        /// <summary>
        /// Creates a channel not yet known to the server: state Unknown, no server ids or key, and
        /// LocalCreationTimeToken taken from the device clock as a Unix timestamp with any fraction
        /// cut off by the cast.
        /// </summary>
        public PatientGroupChannel(string id, string networkId, string patientName, string patientIdentifiers,
            string patientDetails, string hl7Data)
        {
            Id = id;
            NetworkId = networkId;
            PatientName = patientName;
            PatientIdentifiers = patientIdentifiers;
            PatientDetails = patientDetails;
            HL7Data = hl7Data;
            State = PatientGroupChannelState.Unknown;
            LocalCreationTimeToken = (long)DateTimeHelper.DateTimeToUnixTimestamp(DateTime.Now);
        }

        public void SetPatientName(string patientName)
        {
            PatientName = patientName;
        }

        public void SetPatientIdentifiers(string patientIdentifiers)
        {
            PatientIdentifiers = patientIdentifiers;
        }

        public void SetPatientDetails(string patientDetails)
        {
            PatientDetails = patientDetails;
        }

        public void SetHL7Data(string hl7Data)
        {
            HL7Data = hl7Data;
        }

        public void SetLastUpdated(string lastUpdatedByUserId, long lastUpdatedTimeStamp)
        {
            LastUpdatedByUserId = lastUpdatedByUserId;
            LastUpdatedTimeStamp = lastUpdatedTimeStamp;
        }

        /// <summary>
        /// Parsing is by enum member name and is case-sensitive. An unknown name throws
        /// ArgumentException, which the record constructor does not catch.
        /// </summary>
        public void SetFlag(string priorityFlag)
        {
            if (string.IsNullOrEmpty(priorityFlag))
                return;

            Flag = (PatientCasePriorityFlags)Enum.Parse(typeof(PatientCasePriorityFlags), priorityFlag);
        }

        /// <summary>
        /// Clears both the flag and the count, whereas IgnoreUnread clears only the flag and keeps
        /// UnReadMessageCount.
        /// </summary>
        public void Read()
        {
            HasUnreadMessages = false;
            UnReadMessageCount = 0;
        }

        /// <summary>
        /// HasUnreadMessages follows the count: 4 sets it true, 0 sets it false, and any other
        /// non-zero value, negative included, sets it true.
        /// </summary>
        public void SetReadCount(int unreadcount)
        {
            UnReadMessageCount = unreadcount;
            HasUnreadMessages = unreadcount != 0;
        }

        public void IgnoreUnread()
        {
            HasUnreadMessages = false;
        }

        /// <summary>
        /// Asks the server to remove userId from this channel. Returns true when the HTTP call
        /// succeeds and the reply has no errors, or when any reported error is unknown_member, so
        /// removing someone already gone counts as success. For example, errors unknown_member and
        /// another code still give true. A failed status, other errors or any exception give false.
        /// </summary>
        public async Task<bool> RemoveMember(ApiClient apiClient, string endpoint, string userId, string apiToken)
        {
            try
            {
                var message = new PatientGroupLeaveRequestMessage
                {
                    NetworkId = NetworkId,
                    UserId = userId,
                    ServerChannelId = ServerChannelId
                }.EncodeMessage();

                // The endpoint must be an absolute URI; a malformed one throws UriFormatException
                // here, and the catch turns it into false.
                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                if (!response.IsSuccessStatusCode)
                    return false;

                var decodedMessage = response.Response.DecodeMessage<ResponseMessageBase>();

                return !decodedMessage.HasErrors() || decodedMessage.GetAllErrors().Any(n => n.Error == "unknown_member");
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Sends a close request for ServerChannelId and returns only the HTTP outcome; the reply
        /// body is not checked and State is left unchanged.
        /// </summary>
        public async Task<bool> Close(ApiClient apiClient, string endpoint, string userId, string apiToken)
        {
            try
            {
                var message = new PatientGroupCloseRequestMessage
                {
                    NetworkId = NetworkId,
                    ServerChannelId = ServerChannelId
                }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Every member goes into UserIds, and those with IsAdmin also go into AdminIds, so an
        /// admin appears in both lists. The local Id is sent as MessageCorrelationId. State moves
        /// to Pending only after a successful status; the server ids and key come later through
        /// Establish.
        /// </summary>
        public async Task<bool> Open(List<PatientGroupChannelMember> members, ApiClient apiClient, string endpoint,
            string userId,
            string apiToken)
        {
            try
            {
                var message =
                    new OpenPatientGroupChannelRequestMessage
                    {
                        NetworkId = NetworkId,
                        UserIds = members.Select(n => n.UserId).ToList(),
                        AdminIds = members.Where(n => n.IsAdmin).Select(n => n.UserId).ToList(),
                        MessageCorrelationId = Id,
                        PatientName = PatientName,
                        Patient = new OpenPatientGroupChannelRequestMessage.PatientModel
                        {
                            PatientIdentifiers = PatientIdentifiers,
                            PatientDetails = PatientDetails,
                            HL7Data = HL7Data
                        }
                    }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                if (!response.IsSuccessStatusCode)
                    return false;


                SetState(PatientGroupChannelState.Pending);

                return true;
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Works like Open but for a given server channel id, and it also checks the reply body.
        /// Reason says why it failed: the status code name on an HTTP failure, the error codes
        /// joined by a comma and space when the body has errors (a and b become "a, b"), or the
        /// exception message.
        /// </summary>
        public async Task<OperationResult> ReOpen(string serverChannelId, List<PatientGroupChannelMember> members,
            ApiClient apiClient, string endpoint, string userId, string apiToken)
        {
            try
            {
                var message =
                    new ReOpenPatientGroupChannelRequestMessage
                    {
                        NetworkId = NetworkId,
                        UserIds = members.Select(n => n.UserId).ToList(),
                        AdminIds = members.Where(n => n.IsAdmin).Select(n => n.UserId).ToList(),
                        MessageCorrelationId = Id,
                        ServerChannelId = serverChannelId
                    }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                if (!response.IsSuccessStatusCode)
                    return new OperationResult(OperationResult.ResultType.Failed, response.StatusCode.ToString());

                var decodedMessage = response.Response.DecodeMessage<ResponseMessageBase>();

                if (decodedMessage.HasErrors())
                    return new OperationResult(OperationResult.ResultType.Failed,
                        string.Join(", ", decodedMessage.GetAllErrors().Select(n => n.Error)));

                // Reached only when both the status and the reply body are free of errors.
                SetState(PatientGroupChannelState.Pending);

                return new OperationResult(OperationResult.ResultType.Success);
            }
            catch (Exception ex)
            {
                LogManager.Error(ex.Message, ex);
                return new OperationResult(OperationResult.ResultType.Failed, ex.Message);
            }
        }

        /// <summary>
        /// Records the server-side ids and key and marks the channel Established. Traced with
        /// serverCreationTimeToken 500: a firstMessageTimeToken of 300 gives 300, while 0 or 700
        /// gives 500.
        /// </summary>
        public void Establish(string serverChannelId, string acknowledgementServerChannelId,
            string broadcastServerChannelId, string encryptionKey, long serverCreationTimeToken, bool isMuted,
            long firstMessageTimeToken)
        {
            SetState(PatientGroupChannelState.Established);
            ServerAcknowledgementChannelId = acknowledgementServerChannelId;
            ServerChannelId = serverChannelId;
            ServerBroadcastChannelId = broadcastServerChannelId;
            EncryptionKey = encryptionKey;
            // A case can have messages from before this opening (a reopened case): read them from the first one on.
            ServerCreationTimeToken = firstMessageTimeToken > 0 && firstMessageTimeToken < serverCreationTimeToken
                ? firstMessageTimeToken
                : serverCreationTimeToken;
            IsMuted = isMuted;
        }

        /// <summary>
        /// Does not check the current state, so it would also move an Unknown or Pending channel
        /// straight to EstablishedAndInitialized.
        /// </summary>
        public void Initialized(long localCreationTimeToken)
        {
            LocalCreationTimeToken = localCreationTimeToken;
            SetState(PatientGroupChannelState.EstablishedAndInitialized);
        }

        /// <summary>
        /// Unread counters rise only for messages from other users. The last-message fields change
        /// only when updateLastmessage is true and the message is one of the four types below.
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
                // These are separate if checks rather than else-if, so a message matching more
                // than one type ends with the code of the last match.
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

        private void SetState(PatientGroupChannelState state)
        {
            State = state;
        }

        /// <summary>
        /// Sends a rename only when patientName differs from PatientName, and one detail update
        /// when the identifiers, details or HL7 data differ. With nothing changed it sends nothing
        /// and returns true. The local properties are not changed here. If the rename fails the
        /// detail update is not sent; if the rename succeeds and the update fails, false comes back
        /// after the rename has gone through.
        /// </summary>
        public async Task<bool> UpdateFields(ApiClient apiClient, string renamePatientGroupEndpoint,
            string updatePatientGroupDetailEndpoint, string patientName, string patientIdentifiers,
            string patientDetails, string apiToken, string hl7Data)
        {
            try
            {
                // Plain string comparison, so null and empty text count as different and trigger a
                // request.
                if (patientName != PatientName)
                {
                    var renameGroupMessage = new PatientGroupRenameRequestMessage
                    {
                        NetworkId = NetworkId,
                        PatientName = patientName,
                        ServerChannelId = ServerChannelId
                    }.EncodeMessage();

                    var response = await apiClient.PostAsyncWithRetry(
                        new Uri(renamePatientGroupEndpoint), renameGroupMessage, 3, 1000, true, apiToken);

                    if (!response.IsSuccessStatusCode)
                        return false;
                }

                if (patientIdentifiers != PatientIdentifiers || patientDetails != PatientDetails ||
                    hl7Data != HL7Data)
                {
                    // Identifiers and details travel as one field joined by a bar, so "MRN 42" and
                    // "post-op" become "MRN 42|post-op"; a null part becomes empty text.
                    var updateGroupDetailMessage = new PatientGroupUpdateDetailRequestMessage
                    {
                        NetworkId = NetworkId,
                        Detail = patientIdentifiers + "|" + patientDetails,
                        HL7Data = hl7Data,
                        ServerChannelId = ServerChannelId
                    }.EncodeMessage();

                    var response = await apiClient.PostAsyncWithRetry(
                        new Uri(updatePatientGroupDetailEndpoint), updateGroupDetailMessage, 3, 1000, true, apiToken);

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

        /// <summary>
        /// Sends the flag by its enum name and updates Flag only when the status is a success;
        /// otherwise the local flag stays as it was.
        /// </summary>
        public async Task<bool> SubmitFlagChange(ApiClient apiClient, string endpoint, string apiToken,
            PatientCasePriorityFlags flag)
        {
            try
            {
                var message = new FlagPatientCaseRequest
                {
                    NetworkId = NetworkId,
                    ServerChannelId = ServerChannelId,
                    PriorityFlag = flag.ToString()
                }.EncodeMessage();

                var response = await apiClient.PostAsyncWithRetry(new Uri(endpoint), message, 3, 1000, true, apiToken);

                if (response.IsSuccessStatusCode)
                    Flag = flag;

                return response.IsSuccessStatusCode;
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
        /// Shared body of Mute and Unmute; IsMuted takes the new value only after a successful
        /// status.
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
        /// Unknown is listed first, so it is also the value a new instance holds before any state
        /// is set.
        /// </summary>
        public enum PatientGroupChannelState
        {
            Unknown,
            Pending,
            Established,
            EstablishedAndInitialized
        }
    }
}

/*
 * SQLite row for a patient group channel, stored in the PatientGroupChannel table and keyed by Id.
 * The full constructor copies each argument into the matching column. The empty constructor lets
 * the SQLite library create instances when it reads rows.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    [Table("PatientGroupChannel")]
    public class PatientGroupChannelRecord
    {
        /// <summary>
        /// Primary key, so the table holds at most one row per Id.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }

        public string  NetworkId { get; set; }
        public string ServerChannelId { get; set; }
        public string PatientName { get; set; }
        public string PatientIdentifiers { get; set; }
        public string PatientDetails { get; set; }
        public string ChannelState { get; set; }
        public string EncryptionKey { get; set; }
        public bool HasUnreadMessages { get; set; }
        public string ServerAcknowledgementChannelId { get; set; }
        public string ServerBroadcastChannelId { get; set; }
        public bool IsMuted { get; set; }
        public long LocalCreationTimeToken { get; set; }
        public long ServerCreationTimeToken { get; set; } 
        public int PendingHistoryReload { get; set; }
        public string Flag { get; set; }
        public string LastUpdatedByUserId { get; set; }
        public long LastUpdatedTimeStamp { get; set; }
        public string HL7Data { get; set; }

        // The following property is used by the 'local -> query' when listing channels to show the cases to the users in the recents list on the left hand side
        // Do not use it for computations, nor set it to keep any consistency
        public string LastMessageId { get; set; }
        /// <summary>
        /// Like LastMessageId, this is not set by the full constructor. It is filled when the
        /// listing query reads it.
        /// </summary>
        public int LastMessageType { get; set; }
        public int UnReadMessageCount { get; set; }


         
        /// <summary>
        /// Sets every column except LastMessageId, LastMessageType and UnReadMessageCount, which
        /// keep their defaults of null, 0 and 0. The arguments are positional and many are strings,
        /// so swapping two of them still compiles and silently stores values in the wrong columns.
        /// </summary>
        public PatientGroupChannelRecord(string id, string networkId, string serverChannelId, string patientName, string patientIdentifiers, 
            string patientDetails, string channelState, string encryptionKey, bool hasUnreadMessages, string serverAcknowledgementChannelId,
            string serverBroadcastChannelId, bool isMuted, long localCreationTimeToken, long serverCreationTimeToken, int pendingHistoryReload,
            string flag, string lastUpdatedByUserId, long lastUpdatedTimeStamp, string hl7data)
        {
            Id = id;
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
            PatientName = patientName;
            PatientIdentifiers = patientIdentifiers; 
            PatientDetails = patientDetails;
            ChannelState = channelState;
            EncryptionKey = encryptionKey;
            HasUnreadMessages = hasUnreadMessages; 
            ServerAcknowledgementChannelId = serverAcknowledgementChannelId;
            ServerBroadcastChannelId = serverBroadcastChannelId;
            IsMuted = isMuted;
            LocalCreationTimeToken = localCreationTimeToken;
            ServerCreationTimeToken = serverCreationTimeToken;
            PendingHistoryReload = pendingHistoryReload;
            Flag = flag;
            LastUpdatedByUserId = lastUpdatedByUserId;
            LastUpdatedTimeStamp = lastUpdatedTimeStamp;
            HL7Data = hl7data;
        }


        /// <summary>
        /// Needed so the SQLite library can create instances before filling their properties from
        /// columns.
        /// </summary>
        public PatientGroupChannelRecord()
        {
           
        }
    }
}

using System; 

namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupUnknownChannel
    {
        public string ServerChannelId { get; set; }

        /// <summary>
        /// This will only be set when a channel does not recognize the message stream within the PubNub Abstraction Layer
        /// This will contain the PubNub messages 'ResultMessage.Timetoken'
        /// </summary>
        public long? TimeToken { get; internal set; }

        /// <summary>
        /// This will only be set when a channel does not recognize the message stream within the PubNub Abstraction Layer
        /// This will contain the PubNub messages 'ResultMessage.Result.GetType()'
        /// </summary>
        public Type MessageType { get; internal set; }
    }
}

/*
 * Domain event built from a decoded case flagged reply. It copies the channel, network, user and
 * priority flag out of the reply's payload.
 */
using Lanveria.Mobile.Mothership.Infrastructure.Protocol;


namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientCaseFlagged
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public string PriorityFlag { get; set; }
        /// <summary>
        /// Reads every value from Content, so a reply without a payload throws a
        /// NullReferenceException here.
        /// </summary>
        public static PatientCaseFlagged FromResponse(PatientCaseFlaggedResponseMessage decodedMessage)
        {
            return new PatientCaseFlagged
            {
                ServerChannelId = decodedMessage.Content.ServerChannelId,
                NetworkId = decodedMessage.Content.NetworkId,
                UserId = decodedMessage.Content.UserId,
                PriorityFlag = decodedMessage.Content.PriorityFlag
            };
        }
    }    
}

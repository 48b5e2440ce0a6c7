/*
 * A domain value for a member joining a patient group.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupMemberJoined
    {
        public string ServerChannelId { get; set; }
        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }
        /// <summary>
        /// NetworkId comes through the response's NetworkId shortcut into the payload. The other
        /// fields are copied straight from the payload, which must be non-null.
        /// </summary>
        public static PatientGroupMemberJoined FromResponse(PatientGroupJoinResponseMessage decodedMessage)
        {
            return new PatientGroupMemberJoined()
            {
                ServerChannelId = decodedMessage.Content.ChannelId,
                NetworkId = decodedMessage.NetworkId,
                IsAdmin = decodedMessage.Content.IsAdmin,
                UserId = decodedMessage.Content.UserId
            };

        }
    }
}

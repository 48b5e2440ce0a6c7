/*
 * Holds what a list of patient group channels needs per entry: network id, channel id, patient
 * name and an unread flag, all set by the one constructor and still writable afterwards.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelBasicView
    {
        public PatientGroupChannelBasicView(string networkId, string channelId, string patientName,
            bool hasUnreadMessages)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            PatientName = patientName;
            HasUnreadMessages = hasUnreadMessages;
        }

        public string NetworkId { get; set; }

        public string ChannelId { get; set; }

        public string PatientName { get; set; }

        public bool HasUnreadMessages { get; set; }
    }
}

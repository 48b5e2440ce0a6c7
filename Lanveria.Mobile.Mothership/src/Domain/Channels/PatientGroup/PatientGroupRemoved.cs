/*
 * A plain value describing a patient group that left the user's list. Reason tells apart the user
 * being removed from the group and the group being closed.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupRemoved
    {
        public enum Reasons
        {
            RemovedFromGroup,
            GroupClosed
        }

        public Reasons Reason { get; set; }
        public string ChannelId { get; set; }
        public string ServerChannelId { get; set; }
        public string EffectedByUserId { get; set; } 
        public string NetworkId { get; set; }
        public string PatientName { get; set; }
    }
}

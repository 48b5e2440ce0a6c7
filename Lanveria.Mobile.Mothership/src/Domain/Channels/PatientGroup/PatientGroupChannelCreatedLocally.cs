/*
 * Carries the network id, local channel id and group name of a patient group channel and, unlike
 * the established event, no server channel id; private setters keep all three fixed after
 * construction.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelCreatedLocally
    {
        public PatientGroupChannelCreatedLocally(string networkId, string channelId, string groupName)
        {
            NetworkId = networkId;
            ChannelId = channelId;
            GroupName = groupName;
        }

        public string NetworkId { get; private set; }

        public string ChannelId { get; private set; }

        public string GroupName { get; private set; }
    }
}

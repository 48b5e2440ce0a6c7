namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    /// <summary>
    ///     A patient channel may have a default set of members defined in the web
    ///     portal. These members may include a private group. These members are replicated here and on opening a patient
    ///     channel
    ///     we will use these record to pre-populate the member list
    /// </summary>
    public class DefaultPatientGroupPrivateGroupMember
    {
        public DefaultPatientGroupPrivateGroupMember()
        {
        }

        public DefaultPatientGroupPrivateGroupMember(string networkId, string serverChannelId)
        {
            NetworkId = networkId;
            ServerChannelId = serverChannelId;
        }

        public string NetworkId { get; set; }
        public string ServerChannelId { get; set; }
    }
}

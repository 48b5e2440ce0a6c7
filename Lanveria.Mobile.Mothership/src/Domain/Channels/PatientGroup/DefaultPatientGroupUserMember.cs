namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    /// <summary>
    ///     A patient channel may have a default set of members defined in the web
    ///     portal. These members are replicated here and on opening a patient channel
    ///     we will use these record to pre-populate the member list
    /// </summary>
    public class DefaultPatientGroupUserMember
    {
        public DefaultPatientGroupUserMember()
        {
        }

        public DefaultPatientGroupUserMember(string networkId, string userId, bool isAdmin)
        {
            NetworkId = networkId;
            UserId = userId;
            IsAdmin = isAdmin;
        }

        public string NetworkId { get; set; }
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }
    }
}

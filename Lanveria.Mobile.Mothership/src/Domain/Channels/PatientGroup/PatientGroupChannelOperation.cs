/*
 * Kinds of change that can happen to a patient group channel, from local creation through
 * membership and detail updates.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public enum PatientGroupChannelOperation
    {
        CreatedLocally,
        OpenedOnServer,
        MemberJoined,
        MemberLeft,
        Renamed,
        AdminPromoted,
        AdminDemoted,
        GroupDetailUpdated
    }
}

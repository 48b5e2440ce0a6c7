/*
 * Lists private group channel operations; the explicit values 0 to 7 stay fixed even if members
 * are reordered.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public enum PrivateGroupChannelOperation
    {
        CreatedLocally = 0,
        OpenedOnServer = 1,
        MemberJoined = 2,
        MemberLeft = 3,
        Renamed = 4,
        TopicUpdated = 5,
        AdminPromoted = 6,
        AdminDemoted = 7
    }
}

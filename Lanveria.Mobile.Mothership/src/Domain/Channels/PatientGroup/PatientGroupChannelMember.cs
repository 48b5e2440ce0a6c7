/*
 * A user id and an admin flag for one channel member, both fixed at construction because their
 * setters are private.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PatientGroup
{
    public class PatientGroupChannelMember
    {
        public PatientGroupChannelMember(string userId, bool isAdmin)
        {
            UserId = userId;
            IsAdmin = isAdmin;
        }

        public string UserId { get; private set; }

        public bool IsAdmin { get; private set; }
    }
}

/*
 * A user id paired with an admin flag. Open splits these into UserIds and AdminIds, and AddMembers
 * sends one join request for each.
 */
using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Channels.PrivateGroup
{
    public class PrivateGroupChannelMember
    {
        public PrivateGroupChannelMember()
        {
        }

        public PrivateGroupChannelMember(string userId, bool isAdmin)
        {
            UserId = userId;
            IsAdmin = isAdmin;
        }

        public string UserId { get; private set; }

        public bool IsAdmin { get; private set; }
    }
}

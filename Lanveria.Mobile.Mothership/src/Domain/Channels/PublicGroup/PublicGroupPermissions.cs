/*
 * Enumerates public group permissions numbered 1 to 7; they are not flags, since Read|Write gives
 * 3, which is Close.
 */
namespace Lanveria.Mobile.Mothership.Domain.Channels.PublicGroup
{
    public enum PublicGroupPermissions
    {
        Read = 1,
        Write = 2,
        Close = 3,
        Leave = 4,
        Admin = 5,
        Rename = 6,
        SetTopic = 7
    }
}

/*
 * Menu kinds; this enum has one member, PrivateGroupParticipant.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum MenuTypes
    {
        PrivateGroupParticipant
    }
}

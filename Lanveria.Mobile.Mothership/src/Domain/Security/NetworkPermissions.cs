/*
 * Network permissions 1 to 7, not flags: OpenPublicGroup|OpenPrivateGroup gives 3, which is
 * OpenPrivateGroup.
 */
namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public enum NetworkPermissions
    {
        InviteNetwork=1,

        OpenPublicGroup=2,

        OpenPrivateGroup=3,

        OpenPatientGroup=4,

        OpenPrivateMessages=5,

        NetworkAdmin=6,

        ReopenPatient=7
    }
}

/*
 * Image formats implicitly numbered 0 to 2, with JPeg as the default.
 */
namespace Lanveria.Mobile.Mothership.Domain.ContactSharing
{
    public enum ContactSharingDetailImageType
    {
        JPeg, Png, Bitmap
    }
}

/*
 * Recipient selection: All (0, the default) or InList (1).
 */
namespace Lanveria.Mobile.Mothership.Domain.Forms
{
    public enum RecipientTypeEnum
    {
        All =0,
        InList=1
    }
}

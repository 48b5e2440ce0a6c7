/*
 * Contact loading modes All, Email and Phone, passed to IContactsService's picker methods.
 */
namespace Lanveria.Forms.Models.Enum
{
    public enum LoadContactType
    {
        All, Email, Phone
    }
}

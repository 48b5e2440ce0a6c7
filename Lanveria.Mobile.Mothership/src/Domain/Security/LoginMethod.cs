/*
 * Login methods; Phone is 0 and so the default.
 */
namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public enum LoginMethod
    {
        Phone = 0,
        Email = 1
    }
}

/*
 * An interface with no members, so a class can implement it without adding any code.
 */
namespace Lanveria.Mobile.Mothership.Domain.Security
{
    public interface Encryption
    {
    }
}

/*
 * Adds no members to SymmetricCipher, so it serves only as a distinct type.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface CTRSymmetricCipher : SymmetricCipher
    {
    }
}

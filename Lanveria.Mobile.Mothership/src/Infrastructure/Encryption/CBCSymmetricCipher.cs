/*
 * Adds no members to SymmetricCipher; DefaultCBCSymmetricCipher implements it with AES in CBC
 * mode.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface CBCSymmetricCipher : SymmetricCipher
    {
    }
}

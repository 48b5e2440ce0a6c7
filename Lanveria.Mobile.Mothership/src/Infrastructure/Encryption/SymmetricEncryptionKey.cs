/*
 * Exposes a symmetric encryption key as a read-only string.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Encryption
{
    public interface SymmetricEncryptionKey
    {
        string EncryptionKey { get; }
    }
}

/*
 * Declares a request message signed with a private key that exposes a read-only digest.
 */
namespace Lanveria.Mobile.Mothership.Infrastructure.Communication
{
    public interface RequestMessage
    {
        string SignatureDigest { get; }

        void Sign(string privateKey);
    }
}

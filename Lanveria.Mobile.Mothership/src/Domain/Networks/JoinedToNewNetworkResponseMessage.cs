using Lanveria.Mobile.Mothership.Infrastructure.Communication;

namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// This object is returned by the server when a user
    /// has been moved between networks.
    /// </summary>
    internal class JoinedToNewNetworkResponseMessage
    {
        public JoinedToNewNetworkResponseMessage()
        {
        }
    }
}

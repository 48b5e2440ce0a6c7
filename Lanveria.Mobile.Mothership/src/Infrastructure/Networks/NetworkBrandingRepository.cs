/*
 * Declares network branding storage, read by network id and saved whole.
 */
using Lanveria.Mobile.Mothership.Domain.Networks;

namespace Lanveria.Mobile.Mothership.Infrastructure.Networks
{
    public interface NetworkBrandingRepository
    {
        NetworkBranding Get(string networkId);

        void Save(NetworkBranding branding);
    }
}

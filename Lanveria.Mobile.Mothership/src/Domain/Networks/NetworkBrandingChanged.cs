namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// Server is telling the user to re-download the network branding information.
    /// </summary>
    public class NetworkBrandingChanged
    {
        public NetworkBrandingChanged()
        {
        }
    }
}

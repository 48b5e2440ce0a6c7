namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class NetworkBranding
    {
        public NetworkBranding() {}

        public NetworkBranding(string networkId, int revision, string brandingUrl)
        {
            this.NetworkId = networkId;
            this.Revision = revision;
            this.BrandingUrl = brandingUrl;
        }

        /// <summary>
        /// The Network Id the update belongs to
        /// </summary>
        public string NetworkId { get; set; }

        /// <summary>
        /// Current branding revision for the network
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// URL for new branding resources, such as the logo
        /// </summary>
        public string BrandingUrl { get; set; }
        
    }
}

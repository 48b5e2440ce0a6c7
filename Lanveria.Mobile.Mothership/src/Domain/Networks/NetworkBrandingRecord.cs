using SQLite;

namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    [Table("NetworkBrandingRecord")]
    public class NetworkBrandingRecord
    {
        /// <summary>
        /// The Network Id the update belongs to
        /// </summary>
        [PrimaryKey]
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

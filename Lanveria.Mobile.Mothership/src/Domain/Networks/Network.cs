/*
 * Immutable pair of a network id and a network name, both fixed by the constructor.
 */
namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    public class Network
    {
        public Network(string networkId, string networkName) 
        {
            this.NetworkId = networkId;
            this.NetworkName = networkName;
        }

        public string NetworkId { get; }
        public string NetworkName { get; }
    }
}

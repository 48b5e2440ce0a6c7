namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// Command to remove all local data of a network.
    /// </summary>
    public class TerminateNetwork
    {
        public TerminateNetwork(string networkId)
        {
            NetworkId = networkId;
        }

        public string NetworkId { get; }
    }
}

namespace Lanveria.Mobile.Mothership.Domain.System
{
    /// <summary>
    /// Sent from the cockpit in order to retrieve the users currently on the specified network.
    /// </summary>
    public class RetrieveUsersOnNetworkCommand
    {
        /// <summary>
        /// Id of the network to retrieve the users on.
        /// </summary>
        public string NetworkId { get; }
        
        /// <summary>
        /// Ctr
        /// </summary>
        /// <param name="networkId">Id of the network to retrieve users on.</param>
        public RetrieveUsersOnNetworkCommand(
            string networkId)
        {
            NetworkId = networkId;
        }
    }
}

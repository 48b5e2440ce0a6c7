namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// A new network is available for membership.
    /// </summary>
    public class NewNetworkAvailable
    {
        public NewNetworkAvailable()
        {
        }
    }
}

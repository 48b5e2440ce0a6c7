namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// An update was received that the server has changed the user's home network from one organization to another.
    /// </summary>
    public class HomeNetworkChanged
    {
        public HomeNetworkChanged()
        {
        }
    }
}

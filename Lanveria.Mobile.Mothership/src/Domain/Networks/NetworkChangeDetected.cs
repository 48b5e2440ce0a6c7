namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// Server is telling the user to re-download the list of networks this user is a member of.
    /// </summary>
    public class NetworkChangeDetected
    {
        public NetworkChangeDetected()
        {
        }
    }
}

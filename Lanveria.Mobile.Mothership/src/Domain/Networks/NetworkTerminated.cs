namespace Lanveria.Mobile.Mothership.Domain.Networks
{
    /// <summary>
    /// Raised when the pending network terminations have been carried out.
    /// </summary>
    public class NetworkTerminated
    {
        public NetworkTerminated()
        {
        }
    }
}

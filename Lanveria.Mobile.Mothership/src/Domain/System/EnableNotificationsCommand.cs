namespace Lanveria.Mobile.Mothership.Domain.System
{
    /// <summary>
    /// Sent from the cockpit in order to re-initialize the enabling of notifications.
    /// </summary>
    public class EnableNotificationsCommand
    {
        public EnableNotificationsCommand()
        {
        }
    }
}

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Sent from the cockpit in order to restart the app.
	/// </summary>
    public class RestartAppCommand
	{
	}
}

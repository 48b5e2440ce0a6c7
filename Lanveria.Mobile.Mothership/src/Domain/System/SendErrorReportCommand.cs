namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Sent from the cockpit in order to send the error report to the user's email.
	/// </summary>
    public class SendErrorReportCommand
    {
    }
}

namespace Lanveria.Mobile.Mothership.Domain.Security
{
	/// <summary>
	/// Event raised when the user logs out of the app.
	/// </summary>
	public class LoggedOut
	{
		/// <summary>
		/// Gets a value indicating the reason the user was logged out, such as [user selection] or [lost connection]
		/// </summary>
		public string Reason { get; }

		public LoggedOut(string reason)
		{
			Reason = reason;
		}
	}
}

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Event that is raised when a new version of the app is available.
	/// </summary>
	public class NewVersionAvailable
	{
		/// <summary>
		/// Creates a new instance of NewVersionAvailable.
		/// </summary>
		public NewVersionAvailable()
		{
		}
	}
}

namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Event that is raised when user's selected font size has changed.
	/// </summary>
	public class FontSizeChanged
	{
		/// <summary>
		/// Creates a new instance of FontSizeChanged.
		/// </summary>
		public FontSizeChanged()
		{
		}
	}
}

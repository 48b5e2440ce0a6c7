namespace Lanveria.Mobile.Mothership.Domain.System
{
	/// <summary>
	/// Event raised when the user changes the time format to or from 12 hour clock.
	/// </summary>
    public class Display12HourClockChanged
	{
		/// <summary>
		/// Creates a new instance of Display12HourClockChanged.
		/// </summary>
		public Display12HourClockChanged()
		{
		}
	}
}

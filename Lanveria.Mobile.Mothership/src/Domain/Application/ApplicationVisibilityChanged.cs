/*
 * Carries whether the application has just become visible or hidden.
 */
namespace Lanveria.Mobile.Mothership.Domain.Application
{
	public class ApplicationVisibilityChanged
	{
		public ApplicationVisibilityChanged(bool isVisible)
		{
			IsVisible = isVisible;
		}

		public bool IsVisible { get; set; }
	}
}

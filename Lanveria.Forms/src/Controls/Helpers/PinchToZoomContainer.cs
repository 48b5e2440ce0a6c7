/*
 * A ContentView subclass with no members, so it behaves as ContentView.
 */
namespace Lanveria.Forms.Controls.Helpers
{
    public class PinchToZoomContainer : Xamarin.Forms.ContentView
    {
    }
}

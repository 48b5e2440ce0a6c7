namespace Lanveria.Forms.Views.Shared.Media
{
    public class ImageDisplayView : Xamarin.Forms.ContentPage
    {
    }
}

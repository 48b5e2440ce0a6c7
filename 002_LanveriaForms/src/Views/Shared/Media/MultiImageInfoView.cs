namespace Lanveria.Forms.Views.Shared.Media
{
    public class MultiImageInfoView : Xamarin.Forms.ContentPage
    {
    }
}

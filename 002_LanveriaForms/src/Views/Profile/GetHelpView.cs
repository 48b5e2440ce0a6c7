namespace Lanveria.Forms.Views.Profile
{
    public class GetHelpView : Xamarin.Forms.ContentPage
    {
    }
}

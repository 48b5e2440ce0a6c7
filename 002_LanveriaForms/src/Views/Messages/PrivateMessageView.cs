namespace Lanveria.Forms.Views.Messages
{
    public class PrivateMessageView : Xamarin.Forms.ContentPage
    {
    }
}

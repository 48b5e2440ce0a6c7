/*
 * A compiled-XAML page that loads its layout, then pushes App.MessagesView onto its navigation
 * stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.UWP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseUWPView : ContentPage
    {
        public BaseUWPView()
        {
            InitializeComponent();
            // The push isn't awaited, so the constructor returns before navigation finishes.
            Navigation.PushAsync(App.MessagesView);
        }
    }
}

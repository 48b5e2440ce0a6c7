/*
 * Backs a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseLoginView : ContentPage
    {
        public BaseLoginView()
        {
            // Loads the page's XAML-defined content into this instance.
            InitializeComponent();
        }
    }
}

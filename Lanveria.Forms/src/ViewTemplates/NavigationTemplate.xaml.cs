/*
 * A content view whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.ViewTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationTemplate : ContentView
    {
        public NavigationTemplate()
        {
            // Builds the XAML-declared child views, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}

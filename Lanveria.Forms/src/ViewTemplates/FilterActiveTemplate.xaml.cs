/*
 * A content view whose visual tree comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.ViewTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterActiveTemplate : ContentView
    {
        public FilterActiveTemplate()
        {
            // Builds the XAML-declared children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}

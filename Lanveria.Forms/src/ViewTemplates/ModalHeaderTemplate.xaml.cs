/*
 * A Xamarin.Forms content view whose layout comes wholly from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.ViewTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ModalHeaderTemplate : ContentView
    {
        public ModalHeaderTemplate()
        {
            // Without this call the view stays empty.
            InitializeComponent();
        }
    }
}

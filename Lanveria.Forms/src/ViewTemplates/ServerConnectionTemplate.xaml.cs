/*
 * Backs a content view whose layout is declared in XAML and compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.ViewTemplates {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerConnectionTemplate : ContentView {
        public ServerConnectionTemplate() {
            // Builds the XAML-declared children; without this call the view renders empty.
            InitializeComponent();
        }
    }
}

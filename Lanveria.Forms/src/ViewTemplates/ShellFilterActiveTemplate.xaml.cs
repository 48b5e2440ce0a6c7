/*
 * Defines a Xamarin.Forms content view whose visual content is declared in its paired XAML markup.
 */
namespace Lanveria.Forms.ViewTemplates {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ShellFilterActiveTemplate : global::Xamarin.Forms.ContentView {
        
        public ShellFilterActiveTemplate() {
            // Builds the XAML-declared elements, so named elements stay unset until this call
            // runs.
            InitializeComponent();
        }
    }
}

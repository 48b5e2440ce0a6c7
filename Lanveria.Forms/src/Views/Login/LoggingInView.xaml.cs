/*
 * Page code-behind that loads its XAML-defined controls, then gives them a new view model of its
 * own to bind against.
 */
using Forms = Xamarin.Forms;
using Lanveria.Forms.ViewModels.Login;
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Lanveria.Forms.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggingInView : Xamarin.Forms.ContentPage
    {
        private LoggingInViewModel LoggingInViewModel;

        public LoggingInView()
        {
            InitializeComponent();
            LoggingInViewModel = new LoggingInViewModel();
            // Each page gets its own view model instance, and XAML bindings resolve against it
            // from here on.
            this.BindingContext = LoggingInViewModel;
        }
    }
}

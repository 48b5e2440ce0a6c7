/*
 * Shows the help page bound to a new view model that receives whether it was opened from login,
 * false by default.
 */
using Lanveria.Forms.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetHelpView : ContentPage
    {
        public GetHelpView(bool fromLogin = false)
        {
            InitializeComponent();
            BindingContext = new GetHelpViewModel(fromLogin);
        }
    }
}

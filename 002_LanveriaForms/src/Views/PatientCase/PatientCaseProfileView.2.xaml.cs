using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseProfileView : ContentPage
    {
    }
}

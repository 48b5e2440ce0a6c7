using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    public partial class PatientCaseProfileView : ContentPage
    {
    }
}

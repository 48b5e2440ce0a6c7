using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanveria.Forms.ViewModels.PatientCase;

namespace Lanveria.Forms.Views.PatientCase
{
    public partial class PatientCaseProfileView : ContentPage
    {

    }
}

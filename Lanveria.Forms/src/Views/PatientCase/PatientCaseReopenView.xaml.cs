/*
 * Sets up the page for reopening a patient case. The constructor loads the compiled XAML layout,
 * then gets its view model from the container, passing in the chosen carespace and patient case.
 */
using Ninject.Parameters;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseReopenView : ContentPage
    {
        public PatientCaseReopenView(CarespaceFilterModel selectedCarespace, PatientCaseReopenCaseModel selectedPatientCase)
        {
            InitializeComponent();

            // ConstructorArgument matches by parameter name, so these strings must match the view
            // model constructor's parameter names exactly.
            BindingContext = Ioc.Get<PatientCaseReopenViewModel>(
                new ConstructorArgument("selectedCarespace", selectedCarespace),
                new ConstructorArgument("selectedPatientCase", selectedPatientCase));
        }
    }
}

/*
 * Page code-behind that builds its compiled XAML layout, then binds the page to a view model
 * resolved from the application's shared container.
 */
using Ninject;
using Lanveria.Forms.ViewModels.PatientCase;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseCreateView : ContentPage
    {
        public PatientCaseCreateView()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model once it is assigned
            // here.
            BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<PatientCaseCreateViewModel>();
        }

    }
}

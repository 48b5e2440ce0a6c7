/*
 * Hosts a page whose view model is resolved from the Ninject container with the thread model
 * passed as a named constructor argument, and hands the hardware back button to that view model.
 */
using Lanveria.Forms.ViewModels.PatientCase;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lanveria.Forms.Models;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseFunderView : ContentPage
    {
        PatientCaseFunderViewModel viewModel;
        public PatientCaseFunderView(ThreadModel threadModel)
        {
            InitializeComponent();
            viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<PatientCaseFunderViewModel>(new Ninject.Parameters.ConstructorArgument("threadModel", threadModel));
            BindingContext = viewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            viewModel.GoBack();
            // Returning true stops the platform's default back navigation, leaving it to GoBack.
            return true;
        }
    }
}

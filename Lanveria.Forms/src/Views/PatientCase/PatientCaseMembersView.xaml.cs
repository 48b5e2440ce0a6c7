/*
 * Displays a page for a patient case's members: the constructor builds the XAML layout, then
 * resolves a view model for the given thread from the app's Ninject container and binds the page
 * to it.
 */
using Ninject.Parameters;
using Lanveria.Forms.Models;
using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Mobile.Mothership;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseMembersView : ContentPage
    {
        #region MEMBERS

        PatientCaseMembersViewModel viewModel;

        #endregion

        public PatientCaseMembersView(ThreadModel threadModel)
        {
            InitializeComponent();

            // Ninject matches this argument to the view model's constructor parameter by the name
            // "threadModel", so renaming that parameter makes resolution fail at runtime.
            viewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<PatientCaseMembersViewModel>(new ConstructorArgument("threadModel", threadModel));
            BindingContext = viewModel;
        }
    }
}

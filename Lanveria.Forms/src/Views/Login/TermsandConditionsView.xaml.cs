/*
 * Builds the XAML page, then binds it to a view model resolved from the application's Ninject
 * container.
 */
using Ninject;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
    using ViewModels.Login;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsandConditionsView : ContentPage
    {
        public TermsandConditionsViewModel TermsandConditionsViewModel;

        public TermsandConditionsView()
        {
            InitializeComponent();

            TermsandConditionsViewModel = Mobile.Mothership.Application.Ioc.Get<TermsandConditionsViewModel>();
            // The page's XAML bindings resolve their paths against this view model once it becomes
            // the binding context.
            BindingContext = TermsandConditionsViewModel;
        }
    }
}

/*
 * Builds a directory user's page and binds it to a view model resolved through Ninject, with the
 * given model passed in by constructor parameter name.
 */
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryUserView : ContentPage
    {
        public DirectoryUserView(Models.Profile.DirectoryUserModel directoryUserModel)
        {
            InitializeComponent();
            // Ninject matches a ConstructorArgument by parameter name, so "directoryUserModel"
            // must equal the view model's constructor parameter name.
            BindingContext = 
                Ioc.Get<DirectoryUserViewModel>(new Ninject.Parameters.ConstructorArgument("directoryUserModel", directoryUserModel));
        }
    }
}

/*
 * Code-behind for a compiled XAML page that builds its layout and takes its bound view model from
 * Ioc.
 */
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Forms.Models.Profile;
using Lanveria.Forms.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DirectoryView : ContentPage
    {
        public DirectoryView()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML elements already exist when their bindings
            // resolve against this view model.
            BindingContext = Ioc.Get<DirectoryViewModel>();
        }
    }
}

/*
 * Page that builds its compiled XAML layout, then binds it to a CarespaceViewModel obtained from
 * Ioc.Get.
 */
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    /// <summary>
    /// CareSpace view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarespaceView : ContentPage
    {
        public CarespaceView()
        {
            InitializeComponent();
            
            // Assigned after InitializeComponent, so the controls the XAML created inherit this
            // view model as their binding source.
            BindingContext = Ioc.Get<CarespaceViewModel>();
        }
    }
}

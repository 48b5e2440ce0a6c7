/*
 * Builds a gallery page by resolving its view model with the channel and display options, then
 * binding that view model as the page's data context.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GalleryView : ContentPage
    {
        GalleryViewModel galleryViewModel;

        public GalleryView(string channelId = "", bool displayall = false)
        {
            InitializeComponent();
            // Ninject matches each ConstructorArgument to a GalleryViewModel constructor parameter
            // by name, so these strings must match those parameter names.
            galleryViewModel = Ioc.Get<GalleryViewModel>(new Ninject.Parameters.ConstructorArgument("channelId", channelId), new Ninject.Parameters.ConstructorArgument("displayall", displayall));
            BindingContext = galleryViewModel;
        }
    }
}

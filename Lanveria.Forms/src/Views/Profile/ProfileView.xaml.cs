/*
 * Profile page that hides navigation chrome on each platform, resolves its view model from the
 * application's Ninject container, and calls OnPropertyChangedAll on it each time the page
 * appears.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Profile;
using Lanveria.Forms.Views.UWP;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileView : ContentPage
    {
        public ProfileView()
        {
            InitializeComponent();
            // UWP hides the bar through NavigationPage settings; other platforms use the Shell
            // attached properties instead.
            if (Device.RuntimePlatform == Device.UWP)
            {
                NavigationPage.SetHasBackButton(this, false);
                NavigationPage.SetHasNavigationBar(this, false);
                UWPNav.SetButtonColors("Profile");

            }
            else
            {
                Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
                Shell.SetNavBarIsVisible(this, false);
            }
            BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<ProfileViewModel>();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
	     if (Device.RuntimePlatform == Device.UWP)
			{
            // On UWP, the page layout is measured again every time it appears.
            this.InvalidateMeasure();
			}
            if (BindingContext.IsNotNull())
            {
                (BindingContext as ProfileViewModel).OnPropertyChangedAll();
            }
        }
    }
}

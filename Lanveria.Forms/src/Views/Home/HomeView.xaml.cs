/*
 * Home page that binds to a view model taken from the container and hides navigation chrome, using
 * Shell settings off UWP and NavigationPage settings on UWP.
 */
using Lanveria.Forms.ViewModels.Home;
using Lanveria.Mobile.Mothership.Application;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomeView : ContentPage
	{
		private HomeViewModel model;

		public HomeView()
		{
			InitializeComponent();
			model = Ioc.Get<HomeViewModel>();
			BindingContext = model;

			if (Device.RuntimePlatform != "UWP")
			{
				Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
				Shell.SetNavBarIsVisible(this, false);

				// Only off UWP does this page register itself as the app's navigation root.
				App.NavigationRoot = this;
			}
			else
			{
				NavigationPage.SetHasBackButton(this, false);
				NavigationPage.SetHasNavigationBar(this, false);
				UWPNav.SetButtonColors("Home");
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// On UWP the layout is re-measured each time the page appears.
			if (Device.RuntimePlatform == "UWP")
				InvalidateMeasure();
		}
	}
}

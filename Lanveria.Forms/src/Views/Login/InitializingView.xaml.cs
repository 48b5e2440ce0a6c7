/*
 * Xamarin.Forms page whose constructor loads its compiled XAML, then resolves its view model from
 * the application's Ninject container and binds to it.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Login;
using Lanveria.Mobile.Mothership;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Login
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InitializingView : ContentPage
	{
		private InitializingViewModel initializingViewModel;

		public InitializingView()
		{
			InitializeComponent();
			this.initializingViewModel = Lanveria.Mobile.Mothership.Application.Ioc.Get<InitializingViewModel>();
			// Bindings declared in the XAML read from this view model once it becomes the page's
			// binding context.
			this.BindingContext = initializingViewModel;
		}
	}
}

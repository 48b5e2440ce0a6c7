/*
 * Code-behind for a compiled XAML page that builds its layout, then takes its view model from the
 * application's Ninject container.
 */
using Ninject;
using Lanveria.Forms.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Lanveria.Mobile.Mothership.Application;

namespace Lanveria.Forms.Views.Profile
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationView : ContentPage
	{
		public NotificationView()
		{
			InitializeComponent();
			// Whether each page gets a new view model depends on how the container registers it.
			BindingContext = Application.Ioc.Get<NotificationViewModel>();
        }
    }
}

/*
 * Loads the compiled XAML page and binds its markup to a fresh view model.
 */
using Lanveria.Forms.UI.Login.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.UI.Login.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExistingUserView : ContentPage
	{
		public ExistingUserView ()
		{
			InitializeComponent ();
			// Each page instance creates its own view model.
			BindingContext = new ExistingUserViewModel ();
		}
	}
}

/*
 * Page that builds a CountryCodeViewModel from the constructor's callback string, binds to it, and
 * has it load codes after the page appears.
 */
using Lanveria.Forms.ViewModels.Shared;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountryCodeView : ContentPage
    {
        private CountryCodeViewModel model;

        public CountryCodeView(string callbackString)
        {
            InitializeComponent();

            model = new CountryCodeViewModel(callbackString);
            BindingContext = model;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Yield to layout UI
            await Task.Yield();

            // This runs on every appearance of the page, so the codes are loaded again each time
            // it is shown.
            await model.LoadCodes();
        }
    }
}

/*
 * Builds this page from its compiled XAML, then binds it to a contacts-search view model backed by
 * the platform's registered contacts service.
 */
using Lanveria.Forms.Models;
using Lanveria.Forms.Services;
using Lanveria.Forms.ViewModels.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPhoneContactsView : ContentPage
    {
        public SearchPhoneContactsView()
        {
            InitializeComponent();

            // DependencyService.Get returns null when no platform implementation of
            // IContactsService is registered.
            BindingContext = new SearchPhoneContactsViewModel(DependencyService.Get<IContactsService>());
        }
    }
}

/*
 * Provides a search page whose view model is resolved from the Ioc container with a null
 * "selectedCarespace" argument. It moves focus to the search bar after a short delay and debounces
 * typing so that only text left unchanged for 300 ms reaches SearchApplication.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Forms.ViewModels.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanveria.Forms.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchApplicationView : ContentPage
    {
        /// <summary>
        /// Token of the newest keystroke. Each new keystroke cancels the previous one so that its
        /// pending wait gives up.
        /// </summary>
        CancellationTokenSource _lastSearchToken;
        
        public SearchApplicationView()
        {
            InitializeComponent ();
            
            this.BindingContext = Ioc.Get<SearchApplicationViewModel>(new Ninject.Parameters.ConstructorArgument("selectedCarespace", (object)null));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            await Task.Delay(300);
            searchBar.Focus();
        }

        private async void searchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                _lastSearchToken?.Cancel();
                var _tokenSource = new CancellationTokenSource();
                _lastSearchToken = _tokenSource;

                // For example, typing "a" then "b" within 300 ms cancels the "a" wait, so only one
                // search runs, for "ab".
                await Task.Delay(300);
                if (_tokenSource.IsCancellationRequested)
                    return;

                var viewModel = this.BindingContext as SearchApplicationViewModel;
                var searchBar = (SearchBar) sender;

                viewModel.SearchApplication(searchBar.Text);
            }
            catch (Exception exception)
            {
                // Exceptions are logged here because an exception escaping an async void handler
                // would be rethrown on the UI context.
                LogManager.Error(exception.Message, exception);
            }
        }
	}
}

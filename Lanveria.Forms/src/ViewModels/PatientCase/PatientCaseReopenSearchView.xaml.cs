/*
 * Hosts a search page whose view model is resolved from the container with the chosen carespace,
 * and debounces search-bar typing so that only text left unchanged for one second triggers a
 * closed-patient search.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lanveria.Mobile.Mothership;
using Lanveria.Mobile.Mothership.Infrastructure.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Lanveria.Forms.ViewModels.PatientCase;
using Lanveria.Forms.Models.Shared;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatientCaseReopenSearchView : ContentPage
    {
        private PatientCaseReopenSearchViewModel model;
        /// <summary>
        /// Holds the pending search of the latest keystroke; a newer keystroke cancels it so that
        /// the older search is skipped.
        /// </summary>
        CancellationTokenSource _lastSearchToken;

        public PatientCaseReopenSearchView(CarespaceFilterModel selectedCarespace)
        {
            InitializeComponent();
            // Ninject matches this argument by name, so it must equal the view model's constructor
            // parameter name.
            BindingContext = Lanveria.Mobile.Mothership.Application.Ioc.Get<PatientCaseReopenSearchViewModel>(new Ninject.Parameters.ConstructorArgument("selectedCarespace", selectedCarespace));
            model = BindingContext as PatientCaseReopenSearchViewModel;
        }

        async void searchBar_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            try
            {
                if (_lastSearchToken != null)
                {
                    _lastSearchToken.Cancel();
                }
                var tokenSource = new System.Threading.CancellationTokenSource();
                _lastSearchToken = tokenSource;

                // The delay is not cancellable, so a superseded call still waits the full second
                // before the check drops it. For example, typing "a" and then "ab" 300 ms apart
                // searches only for "ab".
                await Task.Delay(1000);

                if (tokenSource.IsCancellationRequested)
                {
                    return;
                }

                var b = (SearchBar)sender;
                // Reads the bar's text after the wait, so the search uses whatever the bar
                // currently holds.
                model.SearchClosedPatients(b.Text);
            }
            catch (Exception ex)
            {
                // Nothing can await an async void handler, so failures are logged here.
                LogManager.Error(ex.Message, ex);
            }
        }
    }
}

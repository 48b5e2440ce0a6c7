/*
 * Backs a screen where the user ticks carespaces to filter a list by. The constructor pre-ticks
 * items by id, taps toggle items through SelectedCarespace, and SearchText narrows what is shown.
 * Done reads the ticks from the full collection, not the searched subset.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.Shared
{
    /// <summary>
    /// Carespace filter for a list screen. The carespaces of the current filter start ticked;
    /// Done sends the ticked ones under the screen's own message key and goes back.
    /// </summary>
    public class FilterCarespaceViewModel : BaseViewModel
    {
        private readonly string currentFilterScreen;

        ObservableCollection<CarespaceFilterModel> _carespaces;

        private string _searchText;

        public FilterCarespaceViewModel(string currentFilterScreen, List<CarespaceFilterModel> carespaces,
            List<CarespaceFilterModel> currentFilters)
        {
            this.currentFilterScreen = currentFilterScreen;
            // The collection is new, but the items are the caller's objects. Ticking one here
            // changes the instance the caller passed in.
            Carespaces = new ObservableCollection<CarespaceFilterModel>(carespaces);

            foreach (CarespaceFilterModel carespace in Carespaces)
            {
                // Items are matched by Id, not by reference. When currentFilters is null, every
                // item starts unticked.
                carespace.IsSelected = currentFilters != null && currentFilters.Any(x => x.Id == carespace.Id);
            }
        }

        public string Title => "Filter Carespaces";

        public bool IsValid => true;

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(FilteredCarespaces));
            }
        }

        public ObservableCollection<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            set
            {
                _carespaces = value;
                OnPropertyChanged(nameof(Carespaces));
            }
        }

        public ObservableCollection<CarespaceFilterModel> FilteredCarespaces
        {
            get
            {
                // The match is a case-insensitive substring test, and items with no name are
                // dropped. For example, "nor" matches "North Ward". An empty search returns the
                // Carespaces instance itself rather than a copy.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    return new ObservableCollection<CarespaceFilterModel>(Carespaces
                        .Where(s => !string.IsNullOrEmpty(s.Name) && s.Name.ToLower().Contains(SearchText.ToLower())));
                }

                return Carespaces;
            }
        }

        public CarespaceFilterModel SelectedCarespace
        {
            // The getter always returns null, and the setter raises a change after each toggle.
            // The bound list therefore clears its highlight, and tapping the same item again
            // toggles it back.
            get => null;
            set
            {
                if (value.IsNotNull())
                {
                    value.IsSelected = !value.IsSelected;
                }

                OnPropertyChanged(nameof(SelectedCarespace));
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(_ => SendSelectedCarespaces());

        private async Task SendSelectedCarespaces()
        {
            // The ticked items are taken from Carespaces, so ones hidden by the current search are
            // still sent. Subscribers must listen on the key passed in as currentFilterScreen.
            MessagingCenter.Send(this, currentFilterScreen, Carespaces.Where(x => x.IsSelected).ToList());

            await NavigationService.NavigateModallyBackAsync(true);
        }
    }
}

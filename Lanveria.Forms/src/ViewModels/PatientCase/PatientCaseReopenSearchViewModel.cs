/*
 * Backs a search screen for archived patient cases. The user picks a carespace built from
 * ChannelMenuManager's networks, types a query, and results come from QueryExistingPatientCases
 * for that carespace. Choosing a result marks it by its IsSelected flag and clears the others, so
 * one case is marked at a time. Done opens the reopen screen only when a carespace and a marked
 * case exist. A version counter drops search replies that arrive after a newer search began.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Lanveria.Forms.Models.PatientCase;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Services;
using Lanveria.Forms.Views.PatientCase;
using Lanveria.Forms.Views.PatientCase.Popup;
using Lanveria.Forms.Views.Shared;
using Lanveria.Mobile.Mothership.Application;
using Lanveria.Mobile.Mothership.Application.EventManagement;
using Lanveria.Mobile.Mothership.Domain.Config;
using Lanveria.Mobile.Mothership.Domain.Security;
using Lanveria.XamarinForms.Controls.Helpers;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace Lanveria.Forms.ViewModels.PatientCase
{
    public class PatientCaseReopenSearchViewModel : BaseViewModel
    {
        private readonly EventBus _systemEventBus;
        private readonly PatientGroupChannelManager _patientGroupChannelManager;
        private readonly AppConfigRepository _appConfigRepository;
        private SecurityContext _securityContext;
        private readonly ChannelMenuManager _channelMenuManager;

        public string Title => "Archived Cases";

        /// <summary>
        /// Bumped by every search call, including empty ones. Example: query "ab" runs as version
        /// 1, then "abc" as version 2; if the reply for "ab" arrives afterwards, 1 != 2 and it is
        /// discarded.
        /// </summary>
        private int _searchVersion;

        private ObservableCollection<PatientCaseReopenCaseModel> searchResults;
        public ObservableCollection<PatientCaseReopenCaseModel> SearchResults
        {
            get => searchResults;
            set
            {
                searchResults = value;
                OnPropertyChanged("SearchResults");
            }
        }

        /// <summary>
        /// The getter always returns null; the chosen case is tracked only by the items' IsSelected
        /// flags, which IsValid reads.
        /// </summary>
        public PatientCaseReopenCaseModel SelectedPatientCase
        {
            get => null;
            set
            {
                // A null assignment only raises the change notifications.
                if (value.IsNotNull())
                {
                    PatientCaseSelected(value);
                }
                OnPropertyChanged("SelectedPatientCase");
                OnPropertyChanged("IsValid");
            }
        }

        private IList<CarespaceFilterModel> _carespaces;
        public IList<CarespaceFilterModel> Carespaces
        {
            get => _carespaces;
            set
            {
                _carespaces = value;
                OnPropertyChanged("Carespaces");
            }
        }

        public CarespaceFilterModel _selectedcarespace;
        public CarespaceFilterModel SelectedCarespace
        {
            get => _selectedcarespace;
            set
            {
                // Results belong to one carespace, so they are emptied on change, which also drops
                // any marked case and makes IsValid false.
                _selectedcarespace = value;
                SearchResults = new ObservableCollection<PatientCaseReopenCaseModel>();
                OnPropertyChanged("SelectedCarespace");
                OnPropertyChanged("IsValid");
            }
        }

        /// <summary>
        /// Requires a carespace and at least one result whose IsSelected is true.
        /// </summary>
        public bool IsValid => SelectedCarespace != null && SearchResults?.FirstOrDefault(x => x.IsSelected) != null;

        public PatientCaseReopenSearchViewModel(
            EventBus systemEventBus,
            PatientGroupChannelManager patientGroupChannelManager,
            AppConfigRepository appConfigRepository,
            SecurityContext securityContext,
            ChannelMenuManager channelMenuManager,
            CarespaceFilterModel selectedCarespace)

        {
            _securityContext = securityContext;
            _systemEventBus = systemEventBus;
            _channelMenuManager = channelMenuManager;
            _patientGroupChannelManager = patientGroupChannelManager;
            _appConfigRepository = appConfigRepository;

            // One filter model per network in the menu manager.
            Carespaces = _channelMenuManager.Networks.ConvertAll(x => new CarespaceFilterModel(x)).ToList();
            if (selectedCarespace != null)
            {
                // Matched by Id because the passed object is not one of the instances just built;
                // if no Id matches, the selection stays null.
                SelectedCarespace = Carespaces.FirstOrDefault(x => x.Id == selectedCarespace.Id);
            }

        }

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
        }

        public override Task UninitializeAsync()
        {
            return base.UninitializeAsync();
        }


        /// <summary>
        /// Does nothing when IsValid is false.
        /// </summary>
        public async Task Done()
        {
            if (IsValid)
            {
                await NavigationService.NavigateModallyToAsync(new PatientCaseReopenView(SelectedCarespace, SearchResults.FirstOrDefault(x => x.IsSelected)));
            }
        }

        /// <summary>
        /// Async void, so the command does not wait for the query. An empty query or missing
        /// carespace clears the results; the version is still bumped, so an earlier search still in
        /// flight is discarded.
        /// </summary>
        public async void SearchClosedPatients(string query)
        {
            var version = ++_searchVersion;
            if (string.IsNullOrEmpty(query) || SelectedCarespace == null)
            {
                SearchResults = new ObservableCollection<PatientCaseReopenCaseModel>();
                OnPropertyChanged("IsValid");
                return;
            }

            // Captured before the await so a carespace change during the query can be detected
            // afterwards.
            var carespace = SelectedCarespace;
            var cases = await _patientGroupChannelManager.QueryExistingPatientCases(carespace.Id, query);
            if (version != _searchVersion || carespace != SelectedCarespace)
            {
                return;
            }

            // Each result records the captured carespace Id with its patient name and server
            // channel id.
            SearchResults = new ObservableCollection<PatientCaseReopenCaseModel>(cases.Select(n => new PatientCaseReopenCaseModel(carespace.Id, n.PatientName, n.ServerChannelId)).ToList());
            OnPropertyChanged("IsValid");
        }

        /// <summary>
        /// Clears every other marked result before marking this one; SearchResults must be
        /// non-null, which holds once a carespace was chosen or a search ran.
        /// </summary>
        public void PatientCaseSelected(PatientCaseReopenCaseModel value)
        {
            foreach (PatientCaseReopenCaseModel item in SearchResults.Where(x => x.IsSelected))
            {
                item.IsSelected = false;
            }
            value.IsSelected = true;
        }


        public ICommand BackCommand => new AsyncCommand((_) => GoBack());

        public ICommand DoneCommand => new AsyncCommand((_) => Done());

        /// <summary>
        /// Passes the search text straight to SearchClosedPatients without awaiting it.
        /// </summary>
        public ICommand PerformSearch => new Command<string>((query) => { SearchClosedPatients(query); });
    }
}

/*
 * Presents a searchable list of forms where one can be chosen, then closes and reports that
 * choice. Setting SearchText raises a change for FilteredForms, which is rebuilt from the full
 * list on every read. SelectedForm marks the chosen form in the full list, and DoneCommand either
 * navigates back or goes to home, depending on useBack, before invoking onDone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Lanveria.Forms.Models.Threads;
using Lanveria.Forms.Services;
using Lanveria.XamarinForms.Controls.Helpers;

namespace Lanveria.Forms.ViewModels.Threads
{
    public class FormsSelectorViewModel : BaseViewModel
    {
        private readonly List<FormsSelectorModel> _forms;
        private readonly Action<FormsSelectorModel> _onDone;
        private readonly bool _useBack;
        private string _searchText;
        private FormsSelectorModel _selectedForm;

        public FormsSelectorViewModel(List<FormsSelectorModel> forms, Action<FormsSelectorModel> onDone, bool useBack = true)
        {
            _forms = forms;
            _onDone = onDone;
            _useBack = useBack;
        }

        public string Title => "Request Form";

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(FilteredForms));
            }
        }

        /// <summary>
        /// Case-insensitive substring match through ToLower: search "intake" matches "Patient
        /// Intake". Forms with a null Name are left out only while a search is active.
        /// </summary>
        public ObservableCollection<FormsSelectorModel> FilteredForms => new ObservableCollection<FormsSelectorModel>(string.IsNullOrEmpty(SearchText)
            ? _forms
            : _forms.Where(x => x.Name != null && x.Name.ToLower().Contains(SearchText.ToLower())));

        public FormsSelectorModel SelectedForm
        {
            get => _selectedForm;
            set
            {
                // A null assignment is ignored, so once chosen, the selection can be changed but
                // never cleared.
                if (value == null)
                    return;

                // Marks only the chosen form across every form, including ones hidden by the
                // current filter.
                _forms.ForEach(x => x.IsSelected = x == value);
                _selectedForm = value;
                OnPropertyChanged(nameof(SelectedForm));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public bool IsValid => SelectedForm != null;

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        public ICommand DoneCommand => new AsyncCommand(async _ =>
        {
            if (_useBack)
                await NavigationService.NavigateModallyBackAsync();
            else
                await NavigationService.NavigateModalToHomeAsync();

            // If Done runs before any choice, onDone receives null.
            _onDone?.Invoke(SelectedForm);
        });
    }
}

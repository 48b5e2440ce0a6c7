/*
 * Sorts the checklists a user can pick from into three groups: the new ones passed in, and the
 * issued ones split by status into open and completed. Choosing an item through either selection
 * property first leaves the modal view and only then hands that item to the callback given at
 * construction. The collections are filled once in the constructor, and the Has flags count them
 * on each read.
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
    public class ChecklistsSelectorExpanderViewModel : BaseViewModel
    {
        private readonly Action<ChecklistSelectorModel> _onDone;
        /// <summary>
        /// Chooses the exit path in OnSelectedChecklist: true pops the modal, false goes to the
        /// home page.
        /// </summary>
        private readonly bool _useBack;
        private ChecklistSelectorModel _selectedChecklist;
        private ChecklistSelectorModel _selectedIssuedChecklist;

        public ChecklistsSelectorExpanderViewModel(List<ChecklistSelectorModel> newChecklists, List<ChecklistSelectorModel> issuedChecklists,
            Action<ChecklistSelectorModel> onDone, bool useBack = true)
        {
            _onDone = onDone;
            _useBack = useBack;
            issuedChecklists = issuedChecklists ?? new List<ChecklistSelectorModel>();
            FilteredNewChecklists = new ObservableCollection<ChecklistSelectorModel>(newChecklists ?? new List<ChecklistSelectorModel>());
            // Null lists become empty ones; an issued item whose Status is neither exactly "open"
            // nor "completed" (the match is case-sensitive) lands in neither issued collection.
            FilteredIssuedChecklists = new ObservableCollection<ChecklistSelectorModel>(issuedChecklists.Where(x => x.Status == "open"));
            FilteredCompletedChecklists = new ObservableCollection<ChecklistSelectorModel>(issuedChecklists.Where(x => x.Status == "completed"));
            // The new-checklists expander starts open only when there is no open issued checklist;
            // it is set once here.
            NewExpanderOpen = !HasIssuedChecklist;
        }

        public string Title => "Checklists";

        public ObservableCollection<ChecklistSelectorModel> FilteredNewChecklists { get; }

        public ObservableCollection<ChecklistSelectorModel> FilteredIssuedChecklists { get; }

        public ObservableCollection<ChecklistSelectorModel> FilteredCompletedChecklists { get; }

        public bool HasIssuedChecklist => FilteredIssuedChecklists.Count > 0;

        public bool HasCompletedChecklist => FilteredCompletedChecklists.Count > 0;

        public bool CompletedExpanderOpen { get; set; }

        public bool NewExpanderOpen { get; set; }

        public ChecklistSelectorModel SelectedChecklist
        {
            get => _selectedChecklist;
            set
            {
                _selectedChecklist = value;
                OnPropertyChanged(nameof(SelectedChecklist));
                // This setter has no equality guard, unlike the issued one, so assigning the same
                // item again navigates and calls the callback again; setting null only notifies.
                if (value != null)
                    OnSelectedChecklist(value);
            }
        }

        public ChecklistSelectorModel SelectedIssuedChecklist
        {
            get => _selectedIssuedChecklist;
            set
            {
                // the open and completed lists both bind the issued selection: the second hands the same item back
                if (value == _selectedIssuedChecklist)
                    return;
                _selectedIssuedChecklist = value;
                OnPropertyChanged(nameof(SelectedIssuedChecklist));
                if (value != null)
                    OnSelectedChecklist(value);
            }
        }

        public ICommand BackCommand => new AsyncCommand(_ => GoBack());

        /// <summary>
        /// Navigation is awaited first so the callback runs after the modal is gone; being async
        /// void, any exception is not returned to the setter that called it.
        /// </summary>
        public async void OnSelectedChecklist(ChecklistSelectorModel checklist)
        {
            if (_useBack)
                await NavigationService.NavigateModallyBackAsync();
            else
                await NavigationService.NavigateModalToHomeAsync();

            _onDone?.Invoke(checklist);
        }
    }
}

/*
 * Backs a popup that edits a first name, a last name and optionally a title for one of two
 * targets: a next-of-kin model or a NameModel. The constructor used sets _fromNOK, and Done
 * branches on it to write the edited values back to whichever model was given, then closes the
 * popup. Only the NameModel path loads the title list and maps the model's OptionalValue to and
 * from the list's first entry.
 */
namespace Lanveria.Forms.ViewModels.PatientCase.Popup
{
    using System.Collections.Generic;
    using System.Windows.Input;

    using Xamarin.Forms;

    using Lanveria.Forms.Models.PatientCase;
    using Lanveria.Forms.Models.Shared;
    using Lanveria.Forms.Resources;
    using Lanveria.Forms.Services;

    public class FullNamePopupViewModel : BaseViewModel
    {
        #region === ATTRIBUTES ===
        
        private NameModel _nameModel;
        private PatientCaseNextOfKinModel _patientCaseNextOfKinModel;
        private string _firstName;
        private string _lastName;
        private string _title;
        private bool _hasTitle;
        private List<string> _titles;
        /// <summary>
        /// True only when the next-of-kin constructor was used; it selects the branch that Done
        /// takes.
        /// </summary>
        private bool _fromNOK;

        #endregion

        // ====================

        #region === PROPERTIES ===
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }
        public string TitleName
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(TitleName));
            }
        }
        public bool HasTitle
        {
            get => _hasTitle;
            set
            {
                _hasTitle = value;
                OnPropertyChanged(nameof(HasTitle));
            }
        }
        public List<string> Titles
        {
            get => _titles;
            set
            {
                _titles = value;
                OnPropertyChanged(nameof(Titles));
            }
        }

        // Commands
        public ICommand DoneCommand => new Command<string>(ViewModel => Done());
        #endregion

        #region === CONSTRUCTORS ===

        /// <summary>
        /// This path leaves Titles and TitleName unset, and Done never reads them here, so no title
        /// is written back for a next-of-kin even when hasTitle is true.
        /// </summary>
        public FullNamePopupViewModel(PatientCaseNextOfKinModel patientCaseNextOfKinModel, bool hasTitle)
        {
            _fromNOK = true;
            HasTitle = hasTitle;
            _patientCaseNextOfKinModel = patientCaseNextOfKinModel;

            FirstName = patientCaseNextOfKinModel.FirstName;
            LastName = patientCaseNextOfKinModel.LastName;
        }

        public FullNamePopupViewModel(NameModel model, bool hasTitle = true)
        {
            // Titles must hold at least one entry, since both the check below and Done index
            // Titles[0].
            Titles = JsonResourceFetcher.GetTitles();
            HasTitle = hasTitle;

            _nameModel = model;
            FirstName = _nameModel.FirstName;
            LastName = _nameModel.LastName;
            // A title equal to OptionalValue is shown as the first list entry. For example, a
            // model whose Title is OptionalValue opens with Titles[0] selected.
            if (_nameModel.Title == _nameModel.OptionalValue)
            {
                TitleName = Titles[0];
            }
            else
            {
                TitleName = _nameModel.Title;
            }
        }

        #endregion

        #region === METHODS ===

        // ====================
        #region === COMMANDS ===

        public void Done()
        {
            if (_fromNOK)
            {
                _patientCaseNextOfKinModel.LastName = LastName;
                _patientCaseNextOfKinModel.FirstName = FirstName;
            }
            else
            {
                _nameModel.LastName = LastName;
                _nameModel.FirstName = FirstName;
                // Reverses the constructor's mapping: picking the first entry stores
                // OptionalValue, so a title whose text equals Titles[0] is never stored as that
                // text.
                if (TitleName == Titles[0])
                {
                    _nameModel.Title = _nameModel.OptionalValue;
                }
                else
                {
                    _nameModel.Title = TitleName;
                }
            }
            NavigationService.ClosePopup();
        }

        #endregion
                // ====================

        #endregion
    }
}

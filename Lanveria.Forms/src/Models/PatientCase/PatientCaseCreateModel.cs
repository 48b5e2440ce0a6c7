/*
 * Holds the form state for creating a patient case: names, title, case name, identifiers, summary,
 * chosen carespace and reopen permissions. Setting LastName, FirstNames or SelectedTitle rebuilds
 * CaseName through UpdateCaseName, and the CaseName setter then raises change events for CaseName,
 * CaseNameValidation and IsValid. Each Validation flag is true only when its value passes
 * IsNotNull and has zero length. IsValid instead rejects any value that IsNullOrEmpty flags.
 * ReopenButtonEnabled combines its own flag with UserHasReopenRights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanveria.Forms.Models.Shared;
using Lanveria.Forms.Resources;

namespace Lanveria.Forms.Models.PatientCase
{

	public class PatientCaseCreateModel : BaseModel
	{
		private string _lastName;
		private string _firstNames;
		private string _caseName;
		private string _identifiers;
		private string _caseSummary;
		private List<string> _titles;
		private string _selectedTitle;

		/// <summary>
		/// _reopenButtonEnabled starts true and _UserHasReopenRights false, so ReopenButtonEnabled
		/// reads false until rights are granted.
		/// </summary>
		private bool _UserHasReopenRights = false;
		bool _reopenButtonEnabled = true;
		
		
		public String LastName
		{
			get
			{
                return _lastName;
            }
			set
			{
				// The field is stored before UpdateCaseName runs because the rebuild reads
				// LastName through its getter.
				_lastName = value;
				UpdateCaseName();
				OnPropertyChanged(nameof(LastName));
				OnPropertyChanged(nameof(LastNameValidation));
			}
		}

		public bool LastNameValidation
		{
			get
			{
				if (LastName.IsNotNull() && LastName.Length == 0)
				{
					return true;
				}
				return false;
			}
		}

		public String LastNameValidationText
		{
			get
			{
				return "Required";
			}
		}

		public String FirstNames
		{
			get
			{
				return _firstNames;
			}
			set
			{
				_firstNames = value;
				UpdateCaseName();
				OnPropertyChanged(nameof(FirstNames));
				OnPropertyChanged(nameof(FirstNamesValidation));
			}
		}

		public bool FirstNamesValidation
		{
			get
			{
				if (FirstNames.IsNotNull() && FirstNames.Length == 0)
				{
					return true;
				}
				return false;
			}
		}

		public String FirstNamesValidationText
		{
			get
			{
				return "Required";
			}
		}

		/// <summary>
		/// Joins the end-trimmed last name, the end-trimmed first names and the title with ", " in
		/// that order, skipping parts that are null or blank after TrimEnd; e.g. LastName "Smith ",
		/// FirstNames "Ann", SelectedTitle "Dr" gives "Smith, Ann, Dr".
		/// </summary>
		private void UpdateCaseName()
		{
			String caseNameUpdated = string.Empty;
			var concatenateListStrings = new List<string>();

			if (!string.IsNullOrEmpty(LastName?.TrimEnd())) {
				concatenateListStrings.Add(LastName.TrimEnd());
			}

			if (!string.IsNullOrEmpty(FirstNames?.TrimEnd())) {
				concatenateListStrings.Add(FirstNames.TrimEnd());
			}

			// The title is added only when Titles is non-empty and the title differs from the
			// first entry of JsonResourceFetcher.GetTitles(); it is appended untrimmed.
			if (!string.IsNullOrEmpty(SelectedTitle) && !Titles.IsNullOrEmpty() && SelectedTitle != JsonResourceFetcher.GetTitles().First()) {
				concatenateListStrings.Add(SelectedTitle);
			}

			// When every part is skipped, CaseName keeps its previous value instead of being
			// cleared.
			if (concatenateListStrings.Count > 0) {
				caseNameUpdated = string.Join(", ", concatenateListStrings);
				CaseName = caseNameUpdated;
			}
		}

		public String CaseName
		{
			get {
				return _caseName;
			}
			// The name and title setters raise no IsValid event of their own; they reach IsValid
			// bindings only when UpdateCaseName assigns CaseName here.
			set {
				_caseName = value;
				OnPropertyChanged(nameof(CaseName));
				OnPropertyChanged(nameof(CaseNameValidation));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public bool CaseNameValidation
		{
			get
			{
				if (CaseName.IsNotNull() && CaseName.Length == 0)
				{
					return true;
				}
				return false;
			}
		}

		public String CaseNameValidationText
		{
			get
			{
				return "Required";
			}
		}

		public String Identifiers
		{
			get
			{
				return _identifiers;
			}
			set {
				_identifiers = value;
				OnPropertyChanged(nameof(Identifiers));
			}
		}

		public String CaseSummary
		{
			get
			{
				return _caseSummary;
			}
			set {
				_caseSummary = value;
				OnPropertyChanged(nameof(CaseSummary));
			}
		}

		public List<String> Titles {
			get
			{
				return _titles;
			}
			set {
				_titles = value;
				OnPropertyChanged(nameof(Titles));
			}
		}

		public String SelectedTitle
		{
			get
			{
				return _selectedTitle;
			}
			set
			{
				// A null assignment is ignored entirely: the old title stays, and there is no
				// rebuild and no change event.
				if (value.IsNotNull()) {
					_selectedTitle = value;
					UpdateCaseName();
					OnPropertyChanged(nameof(SelectedTitle));
				}
			}
		}

		//Controls if the user can create a new case for the patient even if one already exists
		public bool UserHasReopenRights
		{
			get
			{
                return _UserHasReopenRights;
			}
			set {
				_UserHasReopenRights = value;
				OnPropertyChanged(nameof(UserHasReopenRights));
			}
		}

		// Controls whether the create new case button is interactable.
		public bool ReopenButtonEnabled {
			get {
				// Reads false whenever UserHasReopenRights is false, whatever value was set here.
				return _reopenButtonEnabled && UserHasReopenRights;
			}
			set {
				_reopenButtonEnabled = value;
				OnPropertyChanged(nameof(ReopenButtonEnabled));
			}
		}

		public CarespaceFilterModel _selectedcarespace;
		public CarespaceFilterModel SelectedCarespace {
			get => _selectedcarespace;
			set {
				_selectedcarespace = value;
				OnPropertyChanged(nameof(SelectedCarespace));
				OnPropertyChanged(nameof(IsValid));
			}
		}

		public PatientCaseCreateModel() {}

		/// <summary>
		/// Checks carespace, last name, first names, title and case name in that order, and returns
		/// false at the first one that is missing. A title equal to the first GetTitles entry still
		/// passes here, although UpdateCaseName leaves it out of the case name.
		/// </summary>
		public bool IsValid {
			get {
				if (SelectedCarespace == null) {
					return false;
				}
				if (LastName.IsNullOrEmpty()) {
					return false;
				}
				if (FirstNames.IsNullOrEmpty()) {
					return false;
				}
				if (SelectedTitle.IsNullOrEmpty()) {
					return false;
				}
				if (CaseName.IsNullOrEmpty()) {
					return false;
				}
				return true;
			}
		}
	}
}

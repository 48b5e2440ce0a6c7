using System.Collections.Generic;
using System.Linq;
using Lanveria.Forms.Resources;

namespace Lanveria.Forms.Models.PatientCase {
	public class PatientCaseCreateMembersModel : BaseModel {
		
		private string _fullname;
		/// <summary>
		/// When this is null, FullName and CaseName read as empty and the CaseName setter only
		/// notifies.
		/// </summary>
		public PatientCaseCreateModel patientCaseCreateModel;
		
		/// <summary>
		/// The order is title, first names, then last name, joined with ", ". For example, "Dr",
		/// "Ann" and "Lee" give "Dr, Ann, Lee". The title is left out when it equals the first
		/// entry of GetTitles().
		/// </summary>
		public string FullName {
			get {
				if (patientCaseCreateModel != null) {
					var outputFullName = new List<string>();

					// First, check if the selected title is not the default title,
					// and if not, add the selected unless it's empty.
					if (!string.IsNullOrEmpty(patientCaseCreateModel.SelectedTitle?.Trim())
						&& patientCaseCreateModel.SelectedTitle != JsonResourceFetcher.GetTitles()
							?.First()) {
						outputFullName.Add(patientCaseCreateModel.SelectedTitle.Trim());
					}

					// Second, the first name:
					if (!string.IsNullOrEmpty(patientCaseCreateModel.FirstNames.Trim())) {

						outputFullName.Add(patientCaseCreateModel.FirstNames.Trim());
					}

					// Third, the last name:
					if (!string.IsNullOrEmpty(patientCaseCreateModel.LastName.Trim())) {

						outputFullName.Add(patientCaseCreateModel.LastName.Trim());
					}

					// Finally, let us construct the full name using commas to separate the strings:
					if (outputFullName.Count > 0) {
						// When every part is empty, the last built name is returned, which is null
						// before the first build. FirstNames and LastName must be non-null for the
						// Trim calls above.
						_fullname = string.Join(", ", outputFullName);
					}
					return _fullname;
				}
				return string.Empty;
			}
			
			// The setter stores nothing. Assigning only tells bindings to read FullName again.
			set {
				OnPropertyChanged(nameof(FullName));
			}
		}

		public string CaseName {
			get {
				if (patientCaseCreateModel != null) {
					return patientCaseCreateModel.CaseName;
				}
				return string.Empty;
			}
			set {
				if (patientCaseCreateModel != null) {
					patientCaseCreateModel.CaseName = value;
				}
				OnPropertyChanged("");
			}
		}

		public PatientCaseCreateMembersModel() { }

		public PatientCaseCreateMembersModel(PatientCaseCreateModel patientCaseCreateModel) {
			this.patientCaseCreateModel = patientCaseCreateModel;
			
		}

		public bool IsValid {
			get {
				
				return true;
			}
		}
	}
}

/*
 * Holds the text, icon and command for one checklist button; setting the text or icon raises a
 * change event, while ItemCommand is a plain property that raises none.
 */
using System.Windows.Input;

namespace Lanveria.Forms.Models.PatientCase {
	public class PatientCaseChecklistButtonModel : BaseModel {
		public string _buttonText;
		public string _buttonIcon;

		public string ButtonText {
			get => _buttonText;
			set {
				_buttonText = value;
				OnPropertyChanged(nameof(ButtonText));
			}
		}

		public string ButtonIcon {
			get => _buttonIcon;
			set {
				_buttonIcon = value;
				OnPropertyChanged(nameof(ButtonIcon));
			}
		}

		public ICommand ItemCommand {
			get;
			set;
		}

		public PatientCaseChecklistButtonModel() {
		  
		}
	}
}
